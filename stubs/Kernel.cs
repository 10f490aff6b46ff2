// Stand-in for the host program's kernel: it holds the elements the host registers by path and
// keeps the errors it is told of. The real host is not part of this project.
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace ArchitectureLayer
{
    public interface IArchitectureElement
    {
        IKernel Kernel { get; }
    }
}

namespace ArchitectureLayer.Services
{
    public enum ErrorLevel { Error }

    public interface IServicesManager
    {
        void NotifyError(ErrorLevel level, string message);
    }
}

namespace ArchitectureLayer.Architecture
{
    public interface IElementsProvider
    {
        T GetElement<T>(string path) where T : class;
    }

    public interface IKernel
    {
        IElementsProvider ElementsProvider { get; }
        IServicesManager ServicesManager { get; }
    }

    public class Kernel : IKernel, IElementsProvider, IServicesManager
    {
        private readonly Dictionary<string, object> elements = new Dictionary<string, object>();

        public IElementsProvider ElementsProvider { get { return this; } }

        public IServicesManager ServicesManager { get { return this; } }

        /// <summary>Errors told to the kernel, in order.</summary>
        public List<string> Errors { get; } = new List<string>();

        public void AddElement(string path, object element)
        {
            elements[path] = element;
        }

        /// <summary>Null when nothing of that type is registered at the path.</summary>
        public T GetElement<T>(string path) where T : class
        {
            object element;
            elements.TryGetValue(path, out element);
            return element as T;
        }

        public void NotifyError(ErrorLevel level, string message)
        {
            Errors.Add(level + ": " + message);
        }
    }
}
