using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Antlr.Runtime;
using Pelvedor.Scripting;
using Pelvedor.Scripting.Compiler;
using UIKit;
using Xunit;

namespace Pelvedor.Tests
{
    public class ScriptTests
    {
        static T Find<T>(UIView view, Func<T, bool> match) where T : UIView
        {
            var found = view as T;
            if (found != null && match(found))
                return found;
            return view.Subviews.Select(v => Find(v, match)).FirstOrDefault(v => v != null);
        }

        /// <summary>
        /// Taps the button as a user would and returns what the script wrote.
        /// </summary>
        static string Tap(UIButton button)
        {
            var output = new StringWriter();
            var console = Console.Out;
            Console.SetOut(output);
            try
            {
                button.SendActionForControlEvents(UIControlEvent.TouchUpInside);
                UIApplication.RunUntilDone();
            }
            finally
            {
                Console.SetOut(console);
            }
            return output.ToString();
        }

        /// <summary>
        /// Runs a script in an engine of its own; returns the engine with what it wrote and its errors.
        /// </summary>
        static ScriptEngine Run(string script)
        {
            var engine = new ScriptEngine(new Scope((Scope)null));
            engine.ParseScript(script);
            return engine;
        }

        static string Tree(string expression)
        {
            var parser = new GParser(new CommonTokenStream(new GLexer(new ANTLRStringStream("x = " + expression))));
            var tree = parser.compileUnit().Tree;
            Assert.Empty(parser.Errors);
            return tree.ToStringTree();
        }

        [Fact]
        public void The_start_screens_script_runs_when_its_button_is_tapped()
        {
            ProgramHost.Start();
            var window = UIApplication.SharedApplication.KeyWindow;
            var button = Find<UIButton>(window, b => b.CurrentTitle == "Calculate");
            var label = Find<DWLabel>(window, l => l.Text == "Tap Calculate");
            Assert.NotNull(button);
            Assert.NotNull(label);

            // square(3) + 2 * 4 - 10 % 4 = 9 + 8 - 2
            var written = Tap(button);
            Assert.Equal("Total: 15", label.Text);
            Assert.Contains("big 15", written);

            // The top-level variable keeps its value between taps; the else branch runs now.
            written = Tap(button);
            Assert.Contains("tapped 2 times", written);
            Assert.DoesNotContain("big", written);
        }

        [Fact]
        public void A_widget_screen_reads_its_items_script_when_it_opens()
        {
            var folder = ProgramHost.CopySample("pelvedor-script-");
            var definition = Path.Combine(folder, "SAMPLE", "application.xml");
            var doc = System.Xml.Linq.XDocument.Load(definition);
            var about = doc.Root.Elements("page").Elements("item").First(e => (string)e.Attribute("name") == "About");
            about.Add(new System.Xml.Linq.XElement("script", "int answer = 6 * 7\nwriteln(\"opened \" + answer)"));
            doc.Save(definition);

            ProgramHost.Start(folder);
            UIManager.NavigateTo("About");
            UIApplication.RunUntilDone();

            var screen = Assert.IsAssignableFrom<WidgetBase>(WidgetBase.CurrentPage);
            Assert.NotNull(screen.Script);
            Assert.Equal(new[] { "opened 42" }, screen.Script.Output);
        }

        [Theory]
        [InlineData("1 + 2 * 3", "(= x (+ 1 (* 2 3)))")]
        [InlineData("(1 + 2) * 3", "(= x (* (+ 1 2) 3))")]
        [InlineData("1 - 2 - 3", "(= x (- (- 1 2) 3))")]
        [InlineData("a + 1 < b * 2 && !c", "(= x (&& (< (+ a 1) (* b 2)) (! c)))")]
        [InlineData("-a.b % f(1, 2)", "(= x (% (- (FIELD a b)) (FUNC_CALL f (ARG 1) (ARG 2))))")]
        public void The_parser_binds_operators_by_the_languages_precedence(string expression, string tree)
        {
            Assert.Equal(tree, Tree(expression));
        }

        [Fact]
        public void Arithmetic_and_comparison_evaluate_by_precedence()
        {
            var engine = Run(@"
writeln(1 + 2 * 3 - 4 / 2)
writeln((1 + 2) * 3)
writeln(-2 * 3 + 10 % 4)
writeln(1 + 2 < 2 * 2 && !(3 == 4))
writeln(""a"" + 1 + 2)
");
            Assert.Empty(engine.Errors);
            Assert.Equal(new[] { "5", "9", "-4", "True", "a12" }, engine.Output);
        }

        [Fact]
        public void If_else_and_functions_with_return()
        {
            var engine = Run(@"
function max(a, b) {
  if (a > b) {
    return a
  }
  return b
}
function fact(n) {
  if n <= 1 { return 1 }
  return n * fact(n - 1)
}
function sign(n) {
  if (n < 0) { return ""negative"" }
  else if (n == 0) { return ""zero"" }
  else { return ""positive"" }
}
writeln(max(3, 7))
writeln(max(9, 2))
writeln(fact(5))
writeln(sign(-4) + "" "" + sign(0) + "" "" + sign(2))
");
            Assert.Empty(engine.Errors);
            Assert.Equal(new[] { "7", "9", "120", "negative zero positive" }, engine.Output);
        }

        [Fact]
        public void A_syntax_error_or_an_unknown_function_is_reported_not_thrown()
        {
            ResultEventArgsCapture captured = new ResultEventArgsCapture();
            var engine = new ScriptEngine(new Scope((Scope)null));
            engine.ScriptError += captured.Handler;
            engine.ParseScript("writeln(1)\nCalc.Click => {\n  x = (1 + \n}\n");
            // Nothing of a script with a syntax error runs.
            Assert.Empty(engine.Output);
            Assert.Contains("line 3", Assert.Single(engine.Errors));
            Assert.Equal(Scripting.ErrorCode.SyntaxError, captured.Last.ErrorCode);
            Assert.IsType<ScriptExecuteException>(captured.Last.Exception);

            // A character the language does not know.
            engine = Run("writeln(1 # 2)");
            Assert.Contains("line 1", Assert.Single(engine.Errors));
            Assert.Empty(engine.Output);

            engine = new ScriptEngine(new Scope((Scope)null));
            engine.ScriptError += captured.Handler;
            engine.ParseScript("Go.Click => {\n  writeln(nosuch(1))\n  writeln(\"after\")\n}");
            engine.ExecuteEvent("Go", "Click", null);
            Assert.Contains("nosuch", Assert.Single(engine.Errors));
            Assert.Equal(Scripting.ErrorCode.InternalFunctionNotFound, captured.Last.ErrorCode);
            Assert.Empty(engine.Output);
        }

        [Fact]
        public void A_screens_script_reaches_the_command_libraries()
        {
            var folder = ProgramHost.CopySample("pelvedor-commands-");
            var definition = Path.Combine(folder, "SAMPLE", "application.xml");
            var doc = XDocument.Load(definition);
            var home = doc.Root.Elements("page").First(e => (string)e.Attribute("name") == "Home");
            home.Element("script").Value = "Calc.Click => {\n  Call(\"0123456789\")\n  Application.OpenWebSite(\"http://example.org/\")\n"
                + "  FindRoute(\"52,37\", \"4,89\")\n  Navigate(\"About\")\n}";
            doc.Save(definition);

            ProgramHost.Start(folder);
            var window = UIApplication.SharedApplication.KeyWindow;
            var opened = UIApplication.SharedApplication.OpenedUrls.Count;
            Tap(Find<UIButton>(window, b => b.CurrentTitle == "Calculate"));

            Assert.Equal(new[] { "tel://0123456789", "http://example.org/", "http://maps.apple.com/?daddr=52.37,4.89" },
                UIApplication.SharedApplication.OpenedUrls.Skip(opened).Select(u => u.AbsoluteString));
            Assert.IsType<InformationViewController>(((UINavigationController)window.RootViewController).TopViewController);

            // Without a mail account an email is reported as not sent.
            var app = (AppCommands)Pelvedor.IoC.ServiceLocator.Get<CommandHandler>().GetObject("Application");
            Scripting.ErrorCode? mail = null;
            app.MailSendCompleted += (s, e) => mail = e.ErrorCode;
            app.Email("info@example.org", "Hi", "Hello");
            Assert.Equal(Scripting.ErrorCode.ErrorSend, mail);
        }

        [Fact]
        public void Formatting_and_AM_commands()
        {
            Func<string, object, object> eval = (text, context) => Pelvedor.Expressions.Parser.ParseToExpression(text).Evaluate(context);
            // Speeds are given in meters per second.
            Assert.Equal("36.0", eval("AM:FormatSpeed([10],[KmPerHour])", null));
            Assert.Equal("19.4", eval("AM:FormatSpeed([{Speed}],[Knots])", new System.Collections.Generic.Dictionary<string, object> { ["Speed"] = 10 }));
            Assert.Equal("22.4", eval("AM:FormatSpeed([10],[MilesPerHour])", null));
            Assert.Throws<FormatException>(() => eval("AM:FormatSpeed([10],[Furlongs])", null));
            // Degrees, minutes and seconds both ways; other text passes through.
            Assert.Equal("12.504167", eval("AM:DegreesToDecimal([12° 30.15'])", null));
            Assert.Equal("12°30.15'", eval("AM:FormatDegrees([12.504167])", null));
            Assert.Equal("-4°53.24'", eval("AM:FormatDegrees([-4.89])", null));
            Assert.Equal("north", eval("AM:DegreesToDecimal([north])", null));
            // Text without the prefix is its own value.
            Assert.Equal("plain", eval("plain", null));
            Assert.Null(eval("", null));

            // A command string runs against the app's command handler.
            ProgramHost.Start();
            var opened = UIApplication.SharedApplication.OpenedUrls.Count;
            eval("AM:Call([112])", null);
            var handler = Pelvedor.IoC.ServiceLocator.Get<CommandHandler>();
            new Pelvedor.Expressions.CommandStatement("AM:Application.OpenWebSite([http://example.org/a])", handler, null).Execute(null);
            // An unknown command goes to the handler's error path.
            new Pelvedor.Expressions.CommandStatement("AM:NoSuchCommand([1])", handler, null).Execute(null);
            Assert.Equal(new[] { "tel://112", "http://example.org/a" },
                UIApplication.SharedApplication.OpenedUrls.Skip(opened).Select(u => u.AbsoluteString));
        }

        class ResultEventArgsCapture
        {
            internal Pelvedor.Scripting.Internals.ResultEventArgs Last;

            internal void Handler(object sender, Pelvedor.Scripting.Internals.ResultEventArgs e)
            {
                Last = e;
            }
        }
    }
}
