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

        public CommandStatement(string command, CommandHandler commandHandler, Parser.ControlResolver controlResolver)
        {
        }

        public override void Execute(object context)
        {
        }
    }
}
