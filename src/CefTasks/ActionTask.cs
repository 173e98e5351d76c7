/*
 * Wraps either an Action or a Func<bool> as a CEF task, and keeps a Func's return value in Result.
 * IsDone is raised once Execute ends, so a caller can poll WaitForCompletion in 20 ms steps and
 * then read Result.
 */
namespace CefTasks
{
    using Localization;
    using Xilium.CefGlue;
    using System;
    using System.Threading;

    internal class ActionTask : CefTask
    {
        private object callback;
        public bool IsDone;
        public object Result;

        private ActionTask()
        {
            this.IsDone = false;
        }

        public ActionTask(Action action)
        {
            this.IsDone = false;
            this.callback = action;
        }

        public ActionTask(Func<bool> function)
        {
            this.IsDone = false;
            this.callback = function;
        }

        public void WaitForCompletion()
        {
            while (!this.IsDone)
            {
                Thread.Sleep(20);
            }
        }

        protected override void Execute()
        {
            try
            {
                if (this.callback is Action)
                {
                    ((Action) this.callback)();
                }
                else
                {
                    // This branch is reached when callback is null, which is how the private
                    // constructor leaves it.
                    if (!(this.callback is Func<bool>))
                    {
                        throw new ArgumentException(StringTable.Vjk0LLPI54(0x17d0));
                    }
                    this.Result = ((Func<bool>) this.callback)();
                }
            }
            finally
            {
                // IsDone is set in finally so that a throwing callback still ends
                // WaitForCompletion, with Result left unset.
                this.IsDone = true;
            }
        }
    }
}
