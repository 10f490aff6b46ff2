// Stand-in for the host program's parameter model: attributes held in a tree of models,
// configurations, groups and parameters, reached by name or by path ("MDL#x|CFG#y|PRM#z|ATB#v").
// The real host is not part of this project.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations
{
    public interface IAttribute
    {
        string AsString();
        void ChangeFromString(object sender, string value);
    }
}

namespace ParametersManager.Valorizations.Model
{
    public interface IModel
    {
        IConfiguration GetConfiguration(string name);
    }
}

namespace ParametersManager.Valorizations.Configurations
{
    public interface IConfiguration
    {
        IParameter GetParameter(string name);
    }
}

namespace ParametersManager.Valorizations.Parameters
{
    public interface IParameter
    {
        IAttribute GetAttribute(string name);
    }
}

namespace ParametersManager.Valorizations.Attributes
{
    public class ValueAttribute<T> : IAttribute
    {
        public ValueAttribute(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        /// <summary>Every value the attribute was changed to, in order.</summary>
        public List<T> History { get; } = new List<T>();

        public void ChangeFrom(object sender, T value)
        {
            Value = value;
            History.Add(value);
        }

        public virtual string AsString()
        {
            return Convert.ToString(Value, CultureInfo.InvariantCulture);
        }

        public virtual void ChangeFromString(object sender, string value)
        {
            ChangeFrom(sender, (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture));
        }
    }

    public class StringAttribute : ValueAttribute<string>
    {
        public StringAttribute(string value) : base(value) { }
    }

    public class Int16Attribute : ValueAttribute<short>
    {
        public Int16Attribute(short value) : base(value) { }
    }

    public class BooleanAttribute : ValueAttribute<bool>
    {
        public BooleanAttribute(bool value) : base(value) { }
    }
}

namespace ParametersManager.Valorizations.Attributes.Enum
{
    /// <summary>A value shown and changed by its label.</summary>
    public class EnumAttribute<T> : ValueAttribute<T>
    {
        private readonly IDictionary<T, string> labels;

        public EnumAttribute(T value, IDictionary<T, string> labels) : base(value)
        {
            this.labels = labels;
        }

        public override string AsString()
        {
            string label;
            return labels.TryGetValue(Value, out label) ? label : base.AsString();
        }

        public override void ChangeFromString(object sender, string label)
        {
            ChangeFrom(sender, labels.First(pair => pair.Value == label).Key);
        }
    }
}

namespace ParametersManager.Architecture
{
    public class ParametersManagerBrick
    {
        private class Node : IModel, IConfiguration, IParameter
        {
            public readonly Dictionary<string, object> Children = new Dictionary<string, object>();

            public object Child(string key)
            {
                object child;
                Children.TryGetValue(key, out child);
                return child;
            }

            public IConfiguration GetConfiguration(string name) { return (IConfiguration)Child("CFG#" + name); }
            public IParameter GetParameter(string name) { return (IParameter)Child("PRM#" + name); }
            public IAttribute GetAttribute(string name) { return (IAttribute)Child("ATB#" + name); }
        }

        private readonly Node root = new Node();

        /// <summary>Puts the attribute at the path, making the nodes on the way.</summary>
        public void Add(string path, IAttribute attribute)
        {
            string[] keys = path.Split('|');
            Node node = root;
            foreach (string key in keys.Take(keys.Length - 1))
            {
                if (node.Child(key) == null)
                {
                    node.Children[key] = new Node();
                }
                node = (Node)node.Child(key);
            }
            node.Children[keys.Last()] = attribute;
        }

        /// <summary>The element at the path, or null.</summary>
        public object GetElement(string path)
        {
            object element = root;
            foreach (string key in path.Split('|'))
            {
                element = (element as Node)?.Child(key);
            }
            return element;
        }

        public IAttribute GetAttribute(string path)
        {
            return (IAttribute)GetElement(path);
        }

        public IModel GetModel(string name)
        {
            return (IModel)root.Child("MDL#" + name);
        }
    }
}

namespace Ps3ParametersManager
{
    public class Ps3ParametersManagerBrick : ParametersManager.Architecture.ParametersManagerBrick
    {
        public bool ConsistencyEnabled { get; private set; } = true;

        /// <summary>True when consistency was on and this call turned it off.</summary>
        public bool DisableConsistency()
        {
            bool wasEnabled = ConsistencyEnabled;
            ConsistencyEnabled = false;
            return wasEnabled;
        }

        public void EnableConsistency()
        {
            ConsistencyEnabled = true;
        }
    }
}
