/*
 * Turns the app's logic document into events and runs them by name. The constructor first reworks
 * the text: it keeps or drops language blocks by translation context and inserts the extension XML
 * before the closing Events tag. It then unzips and parses the text, and builds one Event per
 * Event element. Statements inside events are built through the static Parsers table, which
 * MakeConverters fills first. ExecuteEvent looks an event up by name and runs either one of its
 * sub-events or its own handlers in the engine's scope, whose block is bound to the named screen.
 * DoUnwireEvents stops shake listening and the beacon monitoring of the events' sub-events.
 */
#pragma warning disable RECS0135 // Function does not reach its end or a 'return' statement by the end of execution
using Pelvedor.Expressions;
using Pelvedor.IoC;
using Pelvedor.LanguageResource;
using Pelvedor.Scripting;
using Pelvedor.Xamarin;
using Foundation;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Pelvedor.Logic
{
    partial class LogicEngine
    {
        #region Parsers
        /// <summary>
        /// Maps an element's local name, matched case-sensitively, to the function that builds its
        /// statement. The table is static, so every engine shares it, and each constructor replaces
        /// it when it calls MakeConverters.
        /// </summary>
        private static Dictionary<string, Func<XElement, Statement>> Parsers;

        /// <summary>
        /// Builds the statement for an element through the parser table; an element the table
        /// does not know is logged and yields null.
        /// </summary>
        internal static Statement ParseStatement(XElement element)
        {
            // Only the local name selects a parser, and namespaces are ignored; before
            // MakeConverters has run the table is null, and every element falls through to the
            // checks below.
            if (Parsers != null && Parsers.TryGetValue(element.Name.LocalName, out var parser))
                return parser(element);
            // A nested Event is a sub-event of its event, which Event.Parse reads.
            if (element.Name.LocalName == "Event")
                return null;
            // An unknown element does not stop parsing: the error is only logged, and a null
            // statement goes back into the caller's list.
            ParseError("Unknown statement {0}", element.Name.LocalName);
            return null;
        }

        /// <summary>
        /// Compiles the element's text as an expression.
        /// </summary>
        internal static IExpression ParseExpression(XElement element)
        {
            // XElement.Value joins the text of all descendant text nodes, so text inside nested
            // markup becomes part of the expression text.
            return Parser.ParseToExpression(element.Value);
        }

        /// <summary>
        /// Each local function below turns one kind of element into a statement. Several read the
        /// first child element as a name or value and hand the remaining children to
        /// ParseStatement. All but Switch and Value catch any exception, log its message through
        /// ParseError and return null, so one bad element does not stop the rest of the document.
        /// </summary>
        private static void MakeConverters()
        {
            Statement ChangeData(XElement element)
            {
                try
                {
                    // An element with no child elements makes childs[0] throw
                    // ArgumentOutOfRangeException, since ?. only covers null; the catch below logs
                    // that and returns null.
                    var childs = element.Elements().ToList();
                    var name = childs?[0]?.Value;
                    // An empty name is only logged; the statement is still built with it.
                    if (string.IsNullOrEmpty(name))
                        ParseError("Duplicate name in switch data element");

                    // If the command handler knows an object by this name, the statement gets that
                    // object; otherwise it keeps the bare name. With no command handler
                    // registered, ?. yields null and the name path is taken.
                    var obj = ServiceLocator.Get<CommandHandler>()?.GetObject(name);
                    if (obj != null)
                    {
                        // Select is deferred in LINQ, so the remaining children are parsed each
                        // time the sequence is enumerated, and an unknown child shows up there as
                        // a null item.
                        return new ChangeData(obj, childs.Skip(1).Select(ParseStatement));
                    }
                    else
                    {
                        return new ChangeData(name, childs.Skip(1).Select(ParseStatement));
                    }
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement GoTo(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var name = childs?[0]?.Value;
                    if (string.IsNullOrEmpty(name))
                        ParseError("Resource name is not set in GoTo element");
                    // GoTo also receives its own element, unlike Call, PushTo and Load, which get
                    // only the name and the remaining statements.
                    return new GoTo(name, childs.Skip(1).Select(ParseStatement), element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement PopTo(XElement element)
            {
                try
                {
                    // PopTo, GoBack and the other statements that take only the element read their
                    // settings from it; a constructor that throws is logged and yields null.
                    return new PopTo(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement GoBack(XElement element)
            {
                try
                {
                    return new GoBack(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Call(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var name = childs?[0]?.Value;
                    if (string.IsNullOrEmpty(name))
                        ParseError("Resource name is not set in Call element");
                    return new Call(name, childs.Skip(1).Select(ParseStatement));
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement PushTo(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var name = childs?[0]?.Value;
                    if (string.IsNullOrEmpty(name))
                        ParseError("Resource name is not set in PushTo element");
                    return new PushTo(name, childs.Skip(1).Select(ParseStatement));
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Load(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var name = childs?[0]?.Value;
                    if (string.IsNullOrEmpty(name))
                        ParseError("Resource name is not set in Load element");
                    return new Load(name, childs.Skip(1).Select(ParseStatement));
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement CallApi(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var name = childs?[0]?.Value;
                    if (string.IsNullOrEmpty(name))
                        ParseError("Api method not set in CallApi element");
                    return new CallApi(name, childs.Skip(1).Select(ParseStatement));
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Switch(XElement element)
            {
                // There is no try here: an exception from the Switch constructor propagates out of
                // ParseStatement to whoever is parsing.
                return new Switch(element.Elements());
            }
            Statement ExecuteJavaScript(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    // The script is the text of the first child element; any further children are
                    // ignored.
                    var value = childs[0].Value;
                    if (string.IsNullOrEmpty(value))
                        ParseError("Script element is empty");

                    return new ExecuteJavascript(value);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement OpenUri(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var valueElement = childs[0];
                    var value = valueElement.Value;
                    // Only the exact lowercase text true sets talking; True or 1 leave it false.
                    var talking = (valueElement.Attribute("talking")?.Value == "true");

                    // A missing, malformed or relative URI such as /page fails the check and is
                    // logged, but the statement is still built with that value.
                    if (string.IsNullOrEmpty(value) || (!Uri.IsWellFormedUriString(value, UriKind.Absolute)))
                        ParseError("OpenUri statement has invalid Uri");

                    return new OpenUri(value, talking, childs.Skip(1).Select(ParseStatement));
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement If(XElement element)
            {
                try
                {
                    // The If constructor is handed ParseStatement so that it can build statements
                    // from the child elements it is given.
                    return new If(element.Elements().ToList(), ParseStatement);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Value(XElement element)
            {
                // Unlike the others, Value compiles the whole element's text as an expression
                // rather than reading a child, and it has no try.
                return new ValueStatement(ParseExpression(element));
            }
            Statement Calculate(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var value = childs[0].Value;
                    if (string.IsNullOrEmpty(value))
                        ParseError("Script element is empty");

                    // The first child is passed both as an element and as its text; an empty text
                    // is only logged.
                    return new Calculate(childs[0], value);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Save(XElement element)
            {
                try
                {
                    return new Save(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement SendMail(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    // The first child's text is the recipient and is checked only for being empty;
                    // the statement itself is then built from the whole element.
                    var mailto = childs[0].Value;

                    if (string.IsNullOrEmpty(mailto))
                        ParseError("SendMail statement has no SendTo field");

                    return new SendMail(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement SendSMS(XElement element)
            {
                try
                {
                    var childs = element.Elements().ToList();
                    var mailto = childs[0].Value;

                    if (string.IsNullOrEmpty(mailto))
                        ParseError("SendSMS statement has no SendTo field");

                    // As with SendMail, an empty recipient is logged and the statement is built
                    // from the whole element anyway.
                    return new SendSMS(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement CallPhoneNumber(XElement element)
            {
                try
                {
                    return new CallPhoneNumber(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement TakePicture(XElement element)
            {
                try
                {
                    return new TakePictureForLocation(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement ResetPosition(XElement element)
            {
                try
                {
                    return new ResetPosition(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement FindLocation(XElement element)
            {
                try
                {
                    return new FindLocation(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Play(XElement element)
            {
                try
                {
                    return new PlayMedia(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Pause(XElement element)
            {
                try
                {
                    return new PauseMedia(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement FadeIn(XElement element)
            {
                try
                {
                    return new FadeInMedia(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement FadeOut(XElement element)
            {
                try
                {
                    return new FadeOutMedia(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement Restart(XElement element)
            {
                try
                {
                    return new Restart(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }
            Statement WebService(XElement element)
            {
                try
                {
                    return new WebServiceLogic(element);
                }
                catch (Exception ex)
                {
                    ParseError(ex.Message);
                    return null;
                }
            }

            // Each element name maps to a local function above; TakePicture builds
            // TakePictureForLocation, Play, Pause, FadeIn and FadeOut build the media statements,
            // and WebService builds WebServiceLogic. Every call assigns a new table.
            Parsers = new Dictionary<string, Func<XElement, Statement>>
            {
                ["ChangeData"] = ChangeData,
                ["GoTo"] = GoTo,
                ["PopTo"] = PopTo,
                ["GoBack"] = GoBack,
                ["Call"] = Call,
                ["PushTo"] = PushTo,
                ["Load"] = Load,
                ["CallApi"] = CallApi,
                ["Switch"] = Switch,
                ["ExecuteJavaScript"] = ExecuteJavaScript,
                ["OpenUri"] = OpenUri,
                ["If"] = If,
                ["Value"] = Value,
                ["Calculate"] = Calculate,
                ["Save"] = Save,
                ["SendMail"] = SendMail,
                ["SendSMS"] = SendSMS,
                ["CallPhoneNumber"] = CallPhoneNumber,
                ["TakePicture"] = TakePicture,
                ["ResetPosition"] = ResetPosition,
                ["FindLocation"] = FindLocation,
                ["Play"] = Play,
                ["Pause"] = Pause,
                ["FadeIn"] = FadeIn,
                ["FadeOut"] = FadeOut,
                ["Restart"] = Restart,
                ["WebService"] = WebService
            };
        }
        #endregion

        /// <summary>
        /// Events in document order; ExecuteEvent takes the first one whose Name matches.
        /// </summary>
        List<Event> events;
        /// <summary>
        /// 0 when the root's version attribute parsed as a number, 1 when it was missing or
        /// unreadable; it decides where events are read from.
        /// </summary>
        int version;
        /// <summary>
        /// The scope that handlers run in, created with whatever the service locator returns for
        /// CommandHandler when the engine is built.
        /// </summary>
        Scope currentScope = new Scope(ServiceLocator.Get<CommandHandler>());

        /// <summary>
        /// Exposes the scope that ExecuteEvent binds to a screen; assigning null makes the next
        /// ExecuteEvent create a new scope.
        /// </summary>
        public Scope scope
        {
            get
            {
                return currentScope;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                currentScope = value;
            }
        }

        public int Version => version;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogicEngine(string logic)
        {
            LogHelper.LogWriteLine("LogicEngine called");
            // Runs first so that the Parsers table exists before the events below are parsed;
            // while it is null, ParseStatement logs every element as unknown.
            MakeConverters();
            System.Globalization.CultureInfo culture;
            try
            {
                // The language comes from the language resources, with en when none is set; a
                // culture name .NET does not know throws CultureNotFoundException, and the
                // invariant culture is used instead.
                culture = new System.Globalization.CultureInfo(LanguageResources.Localizable.Language ?? "en");
            }
            catch (System.Globalization.CultureNotFoundException)
            {
                culture = System.Globalization.CultureInfo.InvariantCulture;
            }
            // Language blocks are filtered on the raw text before unzipping. Singleline lets a
            // block span lines, and the lazy match ends each block at its first closing tag, so
            // for <lang de>Hallo</lang> group 1 is " de>Hallo".
            logic = Regex.Replace(logic, @"<lang(.+?)</lang>", (match) =>
            {
                // Substring(1, 2) skips the character after <lang and takes the next two, giving
                // de in that example.
                var lang = match.Groups[1].Value.Substring(1, 2);
                var ctx = LogicTranslationHelper.GetLanguageContext(lang);
                // A block for the translation context is replaced by its text between the first >
                // and the next <, Hallo in the example; text after a further < inside the block is
                // dropped, and any other block is removed entirely.
                if (ctx == LogicTranslationHelper.LanguageContext.LogicTranslationContext)
                    return System.Text.RegularExpressions.Regex.Match(match.Value, ">(.+?)<").Groups[1].Value;
                return "";
            }, RegexOptions.Singleline);
            // string.Replace inserts the raw extension XML before every </Events> in the text, so
            // extension events are read together with the document's own.
            if (ServiceLocator.Get<ApplicationContext>().Application.AppServices.ExtensionsRaw != null)
                logic = logic.Replace("</Events>", ServiceLocator.Get<ApplicationContext>().Application.AppServices.ExtensionsRaw + "</Events>");
            ZipLibrary zip = new ZipLibrary();
            // UnZip turns the prepared text into the XML parsed next; XDocument.Parse throws on
            // text that is not well-formed, and nothing here catches it.
            var unzipped = zip.UnZip(logic);
            var doc = XDocument.Parse(unzipped);
            if (doc.Document != null)
            {
                version = 0;
                var node = doc.Document.Root;

                // The version is read with the language culture and NumberStyles.Number, which
                // allows group separators: with a culture whose group separator is a dot, 1.5
                // reads as 15. A missing attribute gives null, which TryParse rejects.
                if (!(double.TryParse(node?.Attribute("version")?.Value, System.Globalization.NumberStyles.Number, culture, out var ver)))
                {
                    LogHelper.LogWriteLine("Logic file is crippled. Adding workaround!");
                    // Version 1 means events are read only from under the root's Events element
                    // below.
                    version = 1;
                }
                // When parsing failed, ver is 0, so this guard passes. It only rejects versions at
                // or below -0.1. Returning here leaves the engine without events.
                if (!((ver == double.MaxValue) || (ver > -0.1)))
                {
                    LogHelper.LogWriteLine("Version error");
                    events = new List<Event>();
                    return;
                }
            }

            events = new List<Event>();
            if (version == 0)
            {
                // Descendants returns Event elements at any depth, including ones nested inside
                // other events, so each of those becomes an entry of its own as well.
                events = doc.Descendants("Event").Select(Event.Parse).ToList();
            }
            else
            {
                // Only the first Events child of the root is searched.
                XElement node = doc.Root.Element("Events");
                events = node.Descendants("Event").Select(Event.Parse).ToList();
            }
        }

        /// <summary>
        /// The block the events of the named screen run in: its view controller is the proxy of the
        /// screen's widget, as shown in the navigation (a page's own view has none).
        /// </summary>
        static Block BlockFor(string name)
        {
            var screen = ApplicationContext.Navigation?.ViewControllers?.OfType<ScreenContainer>().FirstOrDefault(s => s.PageName == name);
            // The first WidgetBase among the screen's child view controllers; when no screen has
            // that name it is null, and the block then gets a new ScreenProxy over null.
            var widget = screen?.ChildViewControllers?.OfType<WidgetBase>().FirstOrDefault();
            return new Block { ViewController = widget?.ScreenProxy ?? new ScreenProxy(widget) };
        }

        private static void NavigateOrPushItem(ApplicationItem item)
        {
            ApplicationContext.NavigateOrPushItem(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ParseError(string error, params object[] p)
        {
            // The error and its arguments go to LogWriteLine behind a prefix that tells parse
            // errors apart from script errors.
            LogHelper.LogWriteLine("Parse Error: " + error, p);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ScriptError(string error, params object[] p)
        {
            LogHelper.LogWriteLine("Script Error: " + error, p);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoUnwireEvents()
        {
            // Events with a device sensor and events with sub-events are handled on separate
            // branches, so the sub-events of an event with a sensor are never looked at.
            foreach (Event @event in events)
            {
                if (@event.deviceSensor != null)
                {
                    // Only the shake sensor is undone; any other sensor value leaves nothing to
                    // stop here.
                    if (@event.deviceSensor == "shake")
                    {
                        StopListeningForShake();
                    }
                }
                else
                {
                    if (@event.subEvents == null)
                    {
                        continue;
                    }
                    foreach (Event@event2 in @event.subEvents.Values)
                    {
                        if (@event2.beacon == null)
                        {
                            continue;
                        }
                        // Monitoring stops for each beacon sub-event, keyed by its parent event's
                        // name and the sub-event's region UUID, major and minor; sub-events
                        // without a beacon are skipped.
                        SetBeaconToBeMonitored(StopMonitoring, @event.Name, @event2.region.UUID, @event2.region.major, @event2.region.minor);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteEvent(string name, string @event, Action<object> callback = null)
        {
            // Without a command handler nothing runs and the callback is never invoked, unlike the
            // not-found path below, which invokes it with null.
            if (ServiceLocator.Get<CommandHandler>() == null)
            {
                LogHelper.LogWriteLine($"Error handler {name} {@event} for wasn't called cause CommandHandler == null");
                return;
            }
            LogHelper.LogWriteLine("Handler {0} requested for {1}", @event, name);
            // With duplicate event names, only the first in document order is found.
            Event param = events.FirstOrDefault(e => e.Name == name);
            if (param != null)
            {
                // When the second argument names a sub-event, only that sub-event runs, with a
                // fresh block for the screen and the engine's scope untouched; any other value
                // runs the event's own handlers.
                if (param.subEvents != null && param.subEvents.ContainsKey(@event))
                {
                    param.subEvents[@event].ExecuteHandlers(callback, BlockFor(name));
                    return;
                }

                // Recreates the scope if it was set to null through the scope property.
                if (currentScope == null)
                    currentScope = new Scope(ServiceLocator.Get<CommandHandler>());
                // The block is replaced on every call, so handlers see the screen named in this
                // call rather than an earlier one.
                currentScope.Block = BlockFor(name);
                param.ExecuteHandlers(this, callback);
            }
            else
            {
                LogHelper.LogWriteLine($"Error handler {name} {@event} event not found");
                // The callback still gets null, so a caller waiting on it receives an answer.
                callback?.Invoke(null);
            }
        }

    }
}
