using Pelvedor.Scripting;

namespace Pelvedor.Expressions
{
    abstract class Statement
    {
        public abstract void Execute(object context);
    }

    abstract class Assignment : Statement
    {
        protected IExpression value;

        public Assignment(IExpression value)
        {
            this.value = value;
        }

        public abstract void ExecuteForMeasureMode(object context);

        /// <summary>
        /// The control the value is written to, when there is one.
        /// </summary>
        public virtual object OrigTarget { get { return null; } }

        /// <summary>
        /// While set, Evaluate only measures.
        /// </summary>
        public bool MeasureCellSizeMode { get; set; }

        public void Evaluate(object context)
        {
            if (MeasureCellSizeMode)
                ExecuteForMeasureMode(context);
            else
                Execute(context);
        }
    }

    class CommandStatement : Statement
    {
        private CommandHandler.Command command;
        private string text;
        private CommandHandler commandHandler;

        /// <summary>
        /// A command string ("AM:" prefix optional) run against the handler; argument values that
        /// name a control are passed as the control the resolver gives.
        /// </summary>
        public CommandStatement(string command, CommandHandler commandHandler, Parser.ControlResolver controlResolver)
        {
            this.text = command;
            this.commandHandler = commandHandler;
            this.command = CommandHandler.Command.Parse(commandHandler, command, controlResolver);
        }

        /// <summary>
        /// Runs the command; a failing command goes to the handler's error path, not to the caller.
        /// </summary>
        public override void Execute(object context)
        {
            try
            {
                command.Invoke(context);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                commandHandler.HandleError(text, e.InnerException ?? e);
            }
            catch (System.Exception e)
            {
                commandHandler.HandleError(text, e);
            }
        }
    }
}
