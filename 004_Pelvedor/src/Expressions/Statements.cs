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
