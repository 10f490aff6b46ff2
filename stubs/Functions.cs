// Stand-in for the host program's function manager: it shows the screen registered for a dialog
// id modal in a window and runs a function service. The real host is not part of this project.
using System;
using System.Collections.Generic;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;

namespace DD.FM.Architecture
{
    public class FunctionsManagerBrick
    {
        private readonly Dictionary<string, Func<PSDialogBoxStandard>> screens = new Dictionary<string, Func<PSDialogBoxStandard>>();

        public void RegisterComplexDialogBox(string dialogBoxId, Func<PSDialogBoxStandard> createScreen)
        {
            screens[dialogBoxId] = createScreen;
        }

        /// <summary>
        /// Creates the screen registered for the id, hands it the user data, shows it modal in a
        /// window and returns its Result once the window has closed.
        /// </summary>
        public object[] DisplayComplexDialogBox(string dialogBoxId, params object[] userData)
        {
            using (PSDialogBoxStandard screen = screens[dialogBoxId]())
            {
                screen.BuildLayout(dialogBoxId);
                screen.SetUserData(userData);
                return screen.ShowInWindow();
            }
        }
    }

    public abstract class FunctionService
    {
        protected IKernel kernel;

        protected string functionModelId;

        protected FunctionService(string serviceId, string functionalModelId, IArchitectureElement serviceOwner)
        {
            kernel = serviceOwner.Kernel;
            functionModelId = functionalModelId;
        }

        public virtual bool BeforeRun(params object[] arguments)
        {
            return true;
        }

        public virtual object[] AfterRun(bool interupted, params object[] arguments)
        {
            return arguments;
        }

        protected abstract bool ExecuteFunction();

        /// <summary>
        /// The host's call: BeforeRun, then ExecuteFunction and AfterRun when BeforeRun agreed.
        /// </summary>
        public object[] Run(params object[] arguments)
        {
            if (!BeforeRun(arguments))
            {
                return null;
            }
            return AfterRun(!ExecuteFunction(), arguments);
        }
    }
}
