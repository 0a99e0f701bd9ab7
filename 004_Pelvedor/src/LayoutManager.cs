/*
 * Turns parsed layout templates into UIKit view trees and keeps them bound to data. Build sets up
 * the root context and calls InternalBuild, which creates a frame or linear layout per layout node
 * and calls AddControl for each child. AddControl either recurses into a nested layout or creates
 * a control through ControlMapping, adds it to its container, wraps it in a proxy and registers it
 * with the LayoutTemplate. AfterBindingControl and RegisterBindings then attach the
 * ControlAssignment subclasses, which refresh controls from a data context on Execute or
 * ExecuteForMeasureMode; InputValueAssignment writes typed text back on Submit.
 * ExternalLinkBinding maps a link type to an opener, may resolve the name over the network first,
 * and shares one static set of failed names across instances.
 */
using Pelvedor.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;
using Valvonix.Signature.Touch;
using Pelvedor.Scripting;
using System.Threading.Tasks;
using Pelvedor.Expressions;
using CoreGraphics;
using CoreLocation;
using Foundation;
using FacebookModel;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Action = System.Action;

namespace Pelvedor
{
    /// <summary>
    /// Stateful builder: it holds the template files, the lazily built template lookup, the control
    /// factory table and the values of link buttons; the instance in Current is the one shared
    /// across the app.
    /// </summary>
    internal class LayoutManager
    {
        /// <summary>
        /// Created when the type is first used; being a public static field it can be reassigned,
        /// and every caller reading Current afterwards gets the new instance with empty state.
        /// </summary>
        public static LayoutManager Current = new LayoutManager();

        /// <summary>
        /// The app's resources the layouts show.
        /// </summary>
        internal AppResources getAppResources()
        {
            // A new AppResources is created on each call; nothing is cached here, so two calls
            // give two distinct objects.
            return new AppResources();
        }

        private static Dictionary<string, LayoutDefinition> _templateStore;
        /// <summary>
        /// Null until Templates is first read; InitializeTemplates fills it then, and it is never
        /// rebuilt afterwards.
        /// </summary>
        private StringLookup<LayoutDefinition> templates;

        /// <summary>
        /// Maps a template name to either the path of an .xml file or the template text itself; it
        /// must be set before Templates is first read, because later changes are not picked up once
        /// the lookup exists.
        /// </summary>
        internal Dictionary<string, string> Files;

        internal StringLookup<LayoutDefinition> Templates
        {
            get
            {
                // Built only on the first read; afterwards the same lookup is returned even if
                // Files has changed since.
                if (templates == null)
                {
                    InitializeTemplates();
                }
                return templates;
            }
        }

        /// <summary>
        /// Reads every layout file known by name once: a value naming an existing .xml file is
        /// read from that file, any other value is the template itself. A file that is not a
        /// valid template is logged and left out.
        /// </summary>
        private void InitializeTemplates()
        {
            // Assigned before Files is checked, so with Files null Templates returns an empty
            // lookup and never tries to build it again.
            templates = new StringLookup<LayoutDefinition>();
            if (Files == null)
                return;
            foreach (var file in Files)
            {
                var xml = file.Value;
                // Only a value ending in .xml (any case) that names an existing file is read from
                // disk, e.g. 'main.xml' present gives that file's content, while 'Main.XML'
                // missing is passed on to Parse as if it were template text.
                if (xml != null && xml.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(xml))
                    xml = System.IO.File.ReadAllText(xml);
                try
                {
                    // Only an XmlException is caught and logged; any other exception from parsing
                    // or adding leaves this method with templates already set and holding only the
                    // entries added so far.
                    templates.Add(file.Key, LayoutDefinition.Parse(xml));
                }
                catch (System.Xml.XmlException e)
                {
                    LogLayout("Layout {0} is not a valid template: {1}", file.Key, e.Message);
                }
            }
        }

        private void LogLayout(string msg, params object[] args)
        {
            Debug.TraceFormat(msg, args);
        }

        /// <summary>
        /// Builds the views of the definition (a parsed template, see LayoutDefinition.Parse) into
        /// the container: a plain view gets the template's root layout across its width, a layout
        /// of an outer template gets it as one more child. The controls are registered with the
        /// template under their id or name and their bindings are filled by DataBind.
        /// </summary>
        public void Build(LayoutTemplate layout, LayoutDefinition definitionCell, object container)
        {
            // AcceptButton is set through the type, so it is a static setting that applies to
            // signature controls everywhere, set again on every build.
            DWSignature.AcceptButton = true;
            // The root node's context is created here; AddControl copies it down to each child
            // before building it, so all nodes of one build evaluate against this same context.
            definitionCell.CurrentContext = new LayoutBindingContext(layout);
            InternalBuild(layout, definitionCell, container);
        }

        /// <summary>
        /// Keys are the ui names of nodes, compared case-sensitively by the default comparer; each
        /// builder gets the template and the node and returns a control or a
        /// LayoutRepeaterDataSource, which AddControl unwraps to its view. ZxingScannerControl,
        /// ListView and Repeater all build the same repeater data source. The table belongs to each
        /// instance.
        /// </summary>
        private Dictionary<string, Func<LayoutTemplate, LayoutDefinition, object>> ControlMapping = new Dictionary<string, Func<LayoutTemplate, LayoutDefinition, object>>()
        {
            {"Label", (layout, cell)=> new DWLabel()
                {
                    Layout = new DWLayoutParam(cell) { NoHTML = !"true".Equals(cell["html"], StringComparison.OrdinalIgnoreCase) },
                    Lines = LinesOf(cell),
                    AccessibilityValue = cell["accessibilityvalue"],
                }
            },
            {"Divider", (layout, cell)=> new DWTextView(){
                    BackgroundColor = UIColor.Gray,
                    TextColor = UIColor.Gray,
                    Font = UIFont.SystemFontOfSize(UIFont.SystemFontSize/3),
                }
            },
            {"Button", (layout, cell)=> new DWButton()},
            {"TextField", (layout, cell)=> new DWTextField(layout.Style)},
            {"Image", (layout, cell)=> new DWImageView()},
            {"ImageView", (layout, cell)=> new DWImageView()},
            {"Signature", (layout, cell)=> new DWSignature()},
            {"Rating", (layout, cell)=> new DWRatingControl()},
            {"LookupField", (layout, cell)=> new DWLookupField(CGRect.Empty)},
            {"DatePicker", (layout, cell)=> new DWDatePickerView()},
            {"ZxingScannerControl",  (layout, cell)=> new LayoutRepeaterDataSource(layout, cell)},
            {"ListView",  (layout, cell)=> new LayoutRepeaterDataSource(layout, cell)},
            {"Repeater",  (layout, cell)=> new LayoutRepeaterDataSource(layout, cell)},
            {"Progress", (layout, cell)=> new DWProgressView()},
            {"Location", (layout, cell)=> new DWLocationControl()},
            {"AddressSearchBar", (layout, cell)=> new DWAdvancedSearchBar()},
            {"TabView", (layout, cell)=> new DWTabView()},
            {"MapView", (layout, cell)=> new DWMapView()},
            {"TextView", (layout, cell)=> new DWTextView()},
            {"PickerWheel", (layout, cell)=> new Controls.DWPickerWheelView()},
            {"Switch", (layout, cell)=> new Controls.DWSwitch(layout.Style, true)},
        };

        /// <summary>
        /// The lines a label shows, e.g. lines='1'; without a number it wraps over as many lines as
        /// its text needs.
        /// </summary>
        private static nint LinesOf(LayoutDefinition cell)
        {
            int lines;
            // The count comes from lines or maxlines, e.g. lines='3' gives 3, while lines='0',
            // lines='-2' or lines='two' all give 0, which UIKit treats as no line limit.
            return int.TryParse(cell["lines", "maxlines"], out lines) && lines > 0 ? lines : 0;
        }

        /// <summary>
        /// Builds one node below a layout: a frame or linear layout with its own children, or a
        /// control made by ControlMapping; a node of any other type is logged and left out.
        /// </summary>
        private void AddControl(LayoutTemplate layout, LayoutDefinition control, LayoutDefinition cell, object container, bool lastControl)
        {
            // Copied first so that a nested layout built through InternalBuild, and every binding
            // registered below, evaluate against the parent's context.
            control.CurrentContext = cell.CurrentContext;
            // A node with its own children becomes a nested layout view inside the container
            // instead of a mapped control, and none of the control steps below run for it.
            if (control.AddChildViewsRecursive)
            {
                InternalBuild(layout, control, container);
                return;
            }
            var type = control.ui;
            Func<LayoutTemplate, LayoutDefinition, object> managerSimpleBuilder;
            object ui;

            // A node whose ui has no entry in ControlMapping is logged and skipped: nothing is
            // added, registered or bound for it, and the siblings after it are still built.
            if (ControlMapping.TryGetValue(type, out managerSimpleBuilder))
            {
                ui = managerSimpleBuilder(layout, control);
            }
            else
            {
                LogLayout("Layout control {0} is not known", type);
                return;
            }

            // A repeater is added to the container by its view, the layout its items are built in.
            var repeater = ui as LayoutRepeaterDataSource;
            var view = repeater != null ? repeater.View : (UIView)ui;

            // The view is placed in its container before its proxy and bindings exist; when
            // lastControl is true the container is laid out once after this final child.
            AddControlToContainer(layout, view, control, container, lastControl);

            var proxy = CreateProxy(control, view);
            // Registered under the node's Id, so the template can find the proxy by that id; the
            // tap handler of a button raises its events under the same Id.
            layout.RegisterControl(control.Id, proxy);
            if (repeater != null)
            {
                // The repeater gets a binding of its own in addition to any value binding added
                // later; Update stores the proxy as Control and Binder as the value, while Assign
                // reads the items through repeater.ReadItems.
                var repeaterAssignment = new RepeaterAssignment(repeater);
                repeaterAssignment.Update(proxy, repeater.Binder);
                layout.RegisterBinding(repeaterAssignment);
            }
            var button = view as DWButton;
            if (button != null)
            {
                // Every button gets this tap handler; a value-bound button also gets the link
                // handler from BindValueToButton, so one tap can both raise Click and open a link.
                ButtonOnClick(button, layout, control);
            }
            // Border setup, read-only text views and all bindings come after registration, so they
            // work on a proxy the template already holds.
            AfterBindingControl(layout, proxy, control);
        }

        /// <summary>
        /// The expression of a value of the node, e.g. format='{0:N2}' or color='{Color}'; null
        /// when the node has none of the keys.
        /// </summary>
        private static IExpression Expression(LayoutDefinition cell, params string[] keys)
        {
            // Unlike Literal, the text is wrapped in a TextTemplate, which is how bound values
            // such as color='{Color}' are read from the data context.
            var value = cell[keys];
            return value == null ? null : new TextTemplate(value);
        }

        /// <summary>
        /// A format of the node taken as written, e.g. format='{0:N2}': its braces are places of
        /// the value, not fields of the data item.
        /// </summary>
        private static IExpression Literal(LayoutDefinition cell, params string[] keys)
        {
            var value = cell[keys];
            return value == null ? null : new StaticValue(value);
        }

        /// <summary>
        /// The proxy scripts and bindings reach the control by, with the expressions of its node.
        /// </summary>
        private ControlProxy CreateProxy(LayoutDefinition cell, UIView view)
        {
            // The first matching type wins, so DWLookupField must stay ahead of DWTextField, which
            // a lookup field also is; otherwise a lookup would get a TextFieldProxy. A view
            // matching none of the types gets a plain ControlProxy.
            ControlProxy proxy;
            if (view is DWLabel)
                proxy = new LabelProxy(view)
                {
                    Format = Literal(cell, "format"),
                    StoreType = cell["storetype", "type"],
                };
            else if (view is DWButton)
                proxy = new ButtonProxy(view)
                {
                    Caption = Expression(cell, "text", "caption"),
                    OpenExternal = "true".Equals(cell["openexternal"], StringComparison.OrdinalIgnoreCase),
                };
            else if (view is DWLookupField)
                proxy = new LookupProxy(view);
            else if (view is DWTextField)
                proxy = new TextFieldProxy(view)
                {
                    Format = Literal(cell, "format"),
                    Type = cell["type", "inputtype"],
                };
            else if (view is DWImageView)
                proxy = new ImageViewProxy(view);
            else if (view is DWLocationControl)
                proxy = new LocationProxy(view)
                {
                    ControlMode = Expression(cell, "mode", "controlmode"),
                    Separator = Expression(cell, "separator"),
                };
            else if (view is DWMapView)
                proxy = new MapViewProxy(view)
                {
                    ZoomLevel = Expression(cell, "zoomlevel", "zoom"),
                    ZoomEnabled = Expression(cell, "zoomenabled"),
                    FixedLocation = Expression(cell, "fixedlocation"),
                    ShowUserLocation = Expression(cell, "showuserlocation"),
                    ShowDetail = Expression(cell, "showdetail"),
                };
            else if (view is DWTabView)
                proxy = new TabViewProxy(view, cell.Options.Select(o => new TabViewProxy.Tab(ControlHelper.OptionText(o))))
                {
                    // The tab names come from the node's options, in order; index picks which one
                    // is selected when the tabs are loaded.
                    Index = Expression(cell, "index"),
                    SelectionColor = Expression(cell, "selectioncolor"),
                };
            else
                proxy = new ControlProxy(view);
            // A button's value is read from value or url on the node instead of the node's own
            // ValueExpression; BindValueToButton later treats it as a link.
            proxy.ValueExpression = view is DWButton ? Expression(cell, "value", "url") : cell.ValueExpression;
            proxy.VisibleExpression = cell.VisibleExpression;
            proxy.BackgroundColorExpression = Expression(cell, "background", "backgroundcolor");
            proxy.Color = Expression(cell, "color", "textcolor");
            proxy.StrokeThickness = Expression(cell, "strokethickness");
            proxy.Placeholder = Expression(cell, "placeholder", "hint");
            proxy.OutputFormat = Literal(cell, "outputformat");
            proxy.DisplayFormat = Literal(cell, "displayformat");
            proxy.DatePickerMode = Expression(cell, "datepickermode", "datemode");
            proxy.LngExpression = Expression(cell, "lng", "longitude");
            // Only the text 'true' in any case sets Animated; a missing or any other value leaves
            // it false.
            proxy.Animated = "true".Equals(cell["animated"], StringComparison.OrdinalIgnoreCase);
            proxy.Options = cell.Options;
            return proxy;
        }

        /// <summary>
        /// A tap on a template button runs the script's Click event of the button's name.
        /// </summary>
        private void ButtonOnClick(DWButton ui, LayoutTemplate layout, LayoutDefinition cell)
        {
            ui.TouchUpInside += (s, e) =>
            {
                // The id is read from the node when the tap happens, and the event name is always
                // 'Click'.
                layout.RaiseControlEvent(cell.Id, "Click");
            };
        }

        /// <summary>
        /// A colour by name (see LayoutDefinition.ColorMap) or as hex; null when it is neither.
        /// </summary>
        private static UIColor ParseColor(string color)
        {
            string hex;
            // A name is looked up trimmed; when it is not in ColorMap the original text goes on,
            // trimmed, to ColorFromHex, e.g. ' #00FF00 ' reaches it as '#00FF00'.
            if (color != null && LayoutDefinition.ColorMap.TryGetValue(color.Trim(), out hex))
                color = hex;
            return ColorUtility.ColorFromHex(color == null ? null : color.Trim());
        }

        /// <summary>
        /// Wires the type-specific behaviour of one control: each block tests the proxy or view
        /// type and binds the node's expressions to the matching properties. The button block
        /// always ends the method, and the map, rating and signature blocks end it when their last
        /// expression is missing, so no block after them runs for that control.
        /// </summary>
        private void RegisterControl(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
        {
            var context = cell.CurrentContext;
            var label = control as LabelProxy;
            if (label != null)
            {
                // The format is evaluated once, at registration against the context; the refresh
                // handler below reuses this string and does not see later changes of the format.
                string format = label.Format.Execute<string>(context);

                // The handler ignores the value it is given and evaluates ValueExpression again
                // against the context each time the proxy refreshes.
                label.OnRefresh(obj =>
                {
                    string result;
                    if (string.IsNullOrEmpty(format))
                    {
                        object value2 = label.ValueExpression.Execute(context);
                        result = BindingConverter.ConvertToString(value2);
                    }
                    else
                    {
                        // With a format the value is its only argument, e.g. format='{0:N2}' and
                        // value 3.14159 give '3.14', with the separator of the current culture.
                        result = string.Format(format, label.ValueExpression.Execute(context));
                    }
                    object value = result;
                    // OutputFormat receives the formatted string as an extra argument; without an
                    // output format the string is shown as it is.
                    if (label.OutputFormat != null)
                    {
                        string str = label.OutputFormat.Execute<string>(context, value);
                        label.Text = str;
                    }
                    else
                    {
                        label.Text = value as string;
                    }
                    // Lays out the template again so it takes the label's new size after the text
                    // changed.
                    LayoutManager.RecalcLayoutSize((UIView)label.View);
                });
                // StoreType comes from storetype or type and is matched case-sensitively, so
                // 'email' falls to default and nothing extra happens.
                switch (label.StoreType)
                {
                    case "Hidden":
                        // Hidden only at registration; the visibility binding added right after
                        // this method may show the label again on DataBind when the node has a
                        // visible expression.
                        label.SetVisibility(false);
                        break;
                    case "Email":
                        // Email and phone labels pass a tap handler to Linkify, but "Store" labels
                        // pass none. Only a DWTextView is linkified; a label stays plain text.
                        Linkify(control.View as DWTextView, label.AutoLinkMail);
                        break;
                    case "Phone":
                        Linkify(control.View as DWTextView, label.AutoLinkPhone);
                        break;
                    case "Store":
                        label.OnRefresh(obj =>
                        {
                            LayoutManager.RecalcLayoutSize((UIView)control.View);
                        });
                        Linkify(control.View as DWTextView);
                        break;
                    default:
                        break;
                }
            }

            var button = control as ButtonProxy;
            if (button != null)
            {
                var proxy = button;
                // The caption is evaluated on every refresh, unlike the label format that is read
                // once.
                proxy.OnRefresh(obj => proxy.Title = proxy.Caption.Execute<string>(context));

                // Copied to a local at registration, so changing OpenExternal on the proxy later
                // does not change how this button opens links.
                bool openExternal = proxy.OpenExternal;
                // The link handler is bound only when the node gives a value or url; each refresh
                // passes the newly evaluated value, and BindValueToButton adds the tap handler
                // only the first time.
                if (proxy.ValueExpression != null)
                    proxy.OnRefresh(obj => BindValueToButton(control.View as DWButton, proxy.ValueExpression.Execute<string>(context), openExternal));
                // Setup of a button ends here; none of the blocks below run for it.
                return;
            }

            // From here the blocks test control.View rather than the proxy type, so each applies
            // to any proxy whose view has that type.
            var locationControl = control.View as DWLocationControl;
            if (locationControl != null)
            {
                var proxy = control as LocationProxy;

                if (proxy.ControlMode != null)
                {
                    proxy.ControlMode.Bind(context, mode =>
                    {
                        // Modes are compared ignoring case under the current culture; any other
                        // text, e.g. 'View', leaves IsEditable as it was.
                        if (((string)mode).Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase)) locationControl.IsEditable = false;
                        else if (((string)mode).Equals("Edit", StringComparison.CurrentCultureIgnoreCase)) locationControl.IsEditable = true;
                    });
                }
                if (proxy.Separator != null)
                {
                    // Only the first character is used, e.g. separator=', ' sets ','; an empty
                    // value keeps the separator the control already has.
                    proxy.Separator.Bind(context, separator => { if (!string.IsNullOrEmpty((string)separator)) locationControl.Separator = ((string)separator)[0]; });
                }
            }

            var mapView = control.View as DWMapView;
            if (mapView != null)
            {
                var mapProxy = control as MapViewProxy;
                if (mapProxy.ZoomLevel != null)
                {
                    mapProxy.ZoomLevel.Bind(context, zoomLevelString =>
                    {
                        int zoomLevel;
                        // A value that is not an integer, e.g. 'far', empty or null, gives zoom
                        // level 2.
                        if (!Int32.TryParse((string)zoomLevelString, out zoomLevel)) zoomLevel = 2;
                        mapView.ZoomLevel = zoomLevel;
                    });
                }
                if (mapProxy.ZoomEnabled != null)
                {
                    mapProxy.ZoomEnabled.Bind(context, zoomEnabled =>
                    {
                        bool flag;
                        // Any value that is not 'true' or 'false' in any case falls back to a
                        // default that differs per setting: ZoomEnabled and ShowUserLocation
                        // default to true, FixedLocation and ShowDetailMap to false.
                        if (!Boolean.TryParse((string)zoomEnabled, out flag)) flag = true;
                        mapView.ZoomEnabled = flag;
                    });
                }
                if (mapProxy.FixedLocation != null)
                {
                    mapProxy.FixedLocation.Bind(context, fixedLocation =>
                    {
                        bool flag;
                        if (!Boolean.TryParse((string)fixedLocation, out flag)) flag = false;
                        mapView.FixedLocation = flag;
                    });
                }
                if (mapProxy.ShowUserLocation != null)
                {
                    mapProxy.ShowUserLocation.Bind(context, showUserLocation =>
                    {
                        bool flag;
                        if (!Boolean.TryParse((string)showUserLocation, out flag)) flag = true;
                        mapView.ShowUserLocation = flag;
                    });
                }
                // Without showdetail RegisterControl ends here for a map.
                if (mapProxy.ShowDetail == null) return;
                mapProxy.ShowDetail.Bind(context, showDetailMap =>
                {
                    bool flag;
                    if (!Boolean.TryParse((string)showDetailMap, out flag)) flag = false;
                    mapView.ShowDetailMap = flag;
                });
            }

            var ratingControl = control.View as DWRatingControl;
            if (ratingControl != null)
            {
                if (control.BackgroundColorExpression != null)
                {
                    // For a rating, background colours the unselected stars, light gray when the
                    // value is no colour; RegisterBindings therefore leaves the rating's view
                    // background alone.
                    control.BackgroundColorExpression.Bind(context, color => { ratingControl.CreateNotSelectedStar(ParseColor((string)color) ?? UIColor.LightGray); });
                }
                if (control.Color == null) return;
                control.Color.Bind(context, color =>
                {
                    // One colour fills both the selected and the half-selected star, white when
                    // the value is no colour.
                    var fill = ParseColor((string)color) ?? UIColor.White;
                    ratingControl.CreateSelectedStar(fill);
                    ratingControl.CreateHalfSelectedStar(fill);
                });
            }

            var signature = control.View as DWSignature;
            if (signature != null)
            {
                // Submit hands the strokes to the signature's parameter binding.
                layout.InputControls.Add(signature);
                // Empty or whitespace colour values are skipped, so the stroke keeps its current
                // colour.
                if (control.Color != null)
                {
                    control.Color.Bind(context, colorString =>
                    {
                        if (String.IsNullOrWhiteSpace((string)colorString)) return;
                        signature.StrokeColor = ParseColor((string)colorString);
                    });
                }
                if (control.StrokeThickness == null) return;
                control.StrokeThickness.Bind(context, strokeThickness =>
                {
                    if (String.IsNullOrWhiteSpace((string)strokeThickness)) return;
                    float strokeWidth;
                    // A value that does not parse, e.g. 'thick', gives a width of 5; parsing
                    // follows the current culture, so '2.5' may not parse where the decimal
                    // separator is a comma.
                    if (!Single.TryParse((string)strokeThickness, out strokeWidth)) strokeWidth = 5f;
                    signature.StrokeWidth = strokeWidth;
                });
            }

            var lookupField = control.View as DWLookupField;
            // Only a lookup with a value binding is wired; it shows the display text found for the
            // value, or '?' when the value is empty or no display text is found.
            if (lookupField != null && control.ValueExpression != null)
            {
                var lookupProxy = (LookupProxy)control;
                lookupProxy.ValueExpression.Bind(context, valueObj =>
                {
                    var valueStr = valueObj as string;
                    if (!string.IsNullOrEmpty(valueStr))
                    {
                        var displayText = ControlHelper.LookupDisplayText(cell, valueStr, lookupProxy);
                        if (displayText != null)
                        {
                            // Returning skips the '?' fallback below.
                            displayText.Bind(null, indicator => { lookupField.Text = (string)indicator; });
                            return;
                        }
                    }
                    lookupField.Text = "?";
                });
            }

            var tabs = control.View as DWTabView;
            if (tabs != null)
            {
                var proxy = (TabViewProxy)control;

                // The action reads AssignUpdateControlsAction each time it runs, so an action
                // assigned to the proxy after registration is still called.
                System.Action updateControlsAction = () =>
                {
                    if (proxy.AssignUpdateControlsAction != null)
                    {
                        proxy.AssignUpdateControlsAction(proxy);
                    }
                };

                if (proxy.Color != null)
                {
                    proxy.Color.Bind(context, colorString => tabs.TabBackgroundColor = ParseColor((string)colorString));
                }
                if (proxy.SelectionColor != null)
                {
                    proxy.SelectionColor.Bind(context, colorString => tabs.TabSelectionBackgroundColor = ParseColor((string)colorString));
                }
                // Selecting a tab stores the new index on the proxy before the update action runs,
                // so scripts see the updated index.
                tabs.TabSelected += (sender, args) =>
                {
                    // SelectedIndex keeps the tab the user chose, which reloadIndex restores when
                    // the node has no index expression.
                    proxy.SelectedIndex = tabs.Index;
                    updateControlsAction();
                };
                // reloadIndex clears the tabs and adds the page names again, then selects the
                // bound index (or the one last chosen).
                System.Action reloadIndex = () =>
                {
                    tabs.Reset();
                    foreach (var tab in proxy.Tabs)
                    {
                        tabs.PageNames.Add(tab.PageName);
                    }
                    // A bound index wins over the user's choice on every refresh, e.g.
                    // index='{Tab}' resets the selection to the data's tab; without index the tab
                    // last chosen is kept.
                    tabs.Index = proxy.Index != null ? proxy.Index.Execute<int>(context) : proxy.SelectedIndex;
                };
                // Run once now so the tabs exist before the first DataBind, and again on every
                // refresh of the proxy.
                reloadIndex();
                proxy.OnRefresh(obj => reloadIndex());
            }

            var result = control.View as DWAdvancedSearchBar;
            if (result != null)
            {
                if (control.Placeholder != null)
                {
                    control.Placeholder.Bind(context, ph => { result.Placeholder = (string)ph; });
                }
            }

            var datePicker = control.View as DWDatePickerView;
            if (datePicker != null)
            {
                if (control.DatePickerMode != null)
                {
                    // The mode text is handed to the picker unchanged.
                    control.DatePickerMode.Bind(context, modeCode => datePicker.Mode = (string)modeCode);
                }
                if (control.OutputFormat != null)
                {
                    control.OutputFormat.Bind(context, outputFormat =>
                    {
                        // Read with as, so a result that is not a string sets a null output
                        // format.
                        datePicker.OutputFormat = outputFormat as string;
                    });
                }
                if (control.DisplayFormat != null)
                {
                    control.DisplayFormat.Bind(context,
                                               displayFormat => { datePicker.DisplayFormatPattern = (string)displayFormat; });
                }
            }

            var textField = control.View as DWTextField;
            // A lookup field is also a DWTextField but was wired in its own block above, so it is
            // left out here.
            if (textField != null && !(textField is DWLookupField))
            {
                var proxy = (TextFieldProxy)control;

                // With a format the input is its only argument, e.g. format='Qty: {0}' and '42'
                // give 'Qty: 42'; no format or an empty one returns the input unchanged. The
                // format is evaluated on each call, unlike the label's.
                Func<string, string> reformatOrReturnInput = input =>
                {
                    if (proxy.Format == null)
                    {
                        return input;
                    }
                    var format = proxy.Format.Execute<string>(context);
                    return string.IsNullOrEmpty(format) ? input : string.Format(format, input);
                };

                if (control.Placeholder != null)
                {
                    control.Placeholder.Bind(context, ph => { textField.Placeholder = (string)ph; });
                }
                if (proxy.ValueExpression != null)
                {
                    proxy.ValueExpression.Bind(context, value =>
                    {
                        string apply;
                        // Date fields accept a DateTime or a decimal; a decimal is read as an OLE
                        // Automation date, then shown in local time. Any other value is shown as
                        // its text, null as an empty field.
                        if (proxy.Type == "Date" && (value is DateTime || value is decimal))
                        {
                            var date = value is DateTime ? (DateTime)value : DateTime.FromOADate(System.Convert.ToDouble(value));
                            // FromOADate gives a DateTime of unspecified kind, which ToLocalTime
                            // treats as UTC, so the shown time is shifted by the device's offset;
                            // ToString uses the current culture's default pattern before the
                            // format is applied.
                            apply = reformatOrReturnInput(date.ToLocalTime().ToString());
                        }
                        else
                        {
                            apply = reformatOrReturnInput(BindingConverter.ConvertToString(value));
                        }
                        textField.Text = apply;
                    });
                    // Submit writes what was typed back into the bound field of the data item.
                    var input = new InputValueAssignment { Template = cell["text", "value"] };
                    // The assignment gets the proxy and the same value expression; Template keeps
                    // the raw text or value attribute, which InputValueAssignment.Bind parses for
                    // a single field name.
                    input.Update(control, proxy.ValueExpression);
                    layout.RegisterBinding(input);
                }

                // The return key hides the keyboard; returning true lets the field treat the
                // return as handled normally.
                textField.ShouldReturn = _ =>
                {
                    textField.ResignFirstResponder();
                    return true;
                };
            }
        }

        /// <summary>
        /// Adds a visibility binding only when the node has a visible expression; otherwise the
        /// control keeps the visibility it was built with.
        /// </summary>
        private void RegisterVisibleToggle(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
        {
            if (control.VisibleExpression != null)
            {
                // The binding shows or hides the control on every DataBind; a hidden control
                // takes no room in its layout.
                var visibilityAssignment = new VisibilityAssignment();
                visibilityAssignment.Update(control, control.VisibleExpression);
                layout.RegisterBinding(visibilityAssignment);
            }
        }

        /// <summary>
        /// The value binding refreshes the control on DataBind: text of a label, caption of a
        /// button, image of an image view. Text fields, lookups and repeaters bind their value
        /// themselves.
        /// </summary>
        private void RegisterBindings(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
        {
            // Order per control: type-specific wiring, then visibility, then the value binding,
            // then the background, all against the node's context.
            RegisterControl(layout, control, cell);
            RegisterVisibleToggle(layout, control, cell);
            var button = control as ButtonProxy;
            // For a button the caption takes precedence over value or url as the binding refreshed
            // on DataBind, e.g. caption='{Title}' with url='{Link}' refreshes through the caption.
            var value = button != null ? button.Caption ?? button.ValueExpression : control.ValueExpression;
            // Text fields and lookups bind their value inside RegisterControl, and a layout view,
            // which the proxies made by InternalBuild wrap, has no value to show.
            if (value != null && !(control is TextFieldProxy) && !(control is LookupProxy) && !(control.View is DWFrameLayout))
            {
                var valueAssignment = new ControlValueAssignment();
                valueAssignment.Update(control, value);
                layout.RegisterBinding(valueAssignment);
            }
            // A rating uses background for its stars instead of the view; for other views a value
            // that is no colour keeps the current background.
            if (control.BackgroundColorExpression != null && !(control.View is DWRatingControl))
            {
                control.BackgroundColorExpression.Bind(cell.CurrentContext, color =>
                {
                    var parsed = ParseColor((string)color);
                    if (parsed != null)
                        ((UIView)control.View).BackgroundColor = parsed;
                });
            }
        }

        /// <summary>
        /// Lays out again the whole template the view belongs to, e.g. after a text or a
        /// visibility changed.
        /// </summary>
        public static void RecalcLayoutSize(UIView view)
        {
            ModifyUIView.Layout(view);
        }

        private void AfterBindingControl(LayoutTemplate layout, ControlProxy control, LayoutDefinition definition)
        {
            var container = control.View as UIView;

            // The border is set on every control before its bindings, with a colour that may
            // itself be bound.
            SetBorder(layout, container, definition);

            // Any DWTextView built here, a Divider included, is made read-only and sized to its
            // text before bindings are attached.
            if (container as DWTextView != null)
            {
                (container as DWTextView).Editable = false;
                ModifyUITextView.Layout(container as DWTextView);
            }

            RegisterBindings(layout, control, definition);
        }

        /// <summary>
        /// The template root and every frame or linear layout become a layout view with the
        /// sizes, margins and padding of their node; their children are built into them in
        /// order. The root is laid out once its last child is in.
        /// </summary>
        private void InternalBuild(LayoutTemplate layout, LayoutDefinition definitionCell, object container)
        {
            // A single control built on its own (e.g. the item template of a repeater) gets a
            // frame layout of its own to sit in, across the width and as high as the control.
            var wrapsControl = definitionCell.Parent != null && !definitionCell.AddChildViewsRecursive;
            DWFrameLayout control;
            if (definitionCell.ui == "LinearLayout")
                control = new DWLinearLayout(definitionCell.Orientation);
            else
                control = new DWFrameLayout();
            // A wrapper spans the width and takes the height of its content; a layout node takes
            // its sizes and margins from its own attributes.
            control.Layout = wrapsControl ? new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent) : new DWLayoutParam(definitionCell);
            var padding = definitionCell["padding"];
            // Padding applies only to a layout node, so a wrapper adds no space around the control
            // it holds.
            if (!string.IsNullOrEmpty(padding) && !wrapsControl)
                control.Padding = new DWPadding(padding);

            var superContainer = container as UIView;
            if (layout.Root == null)
            {
                layout.VisualRoot = control;
            }
            if (superContainer != null)
            {
                // A wrapper is added without a node, so AddControlToContainer gives it full width
                // and content height; lastControl is false because this method lays the view out
                // itself at its end.
                AddControlToContainer(layout, control, wrapsControl ? null : definitionCell, container, false);
            }

            // A wrapper has no node of its own to bind: border, id and visibility of the wrapped
            // control are handled when AddControl builds it.
            if (!wrapsControl)
            {
                SetBorder(layout, control, definitionCell);
                if (!string.IsNullOrEmpty(definitionCell.Id))
                {
                    // A layout with an id gets a proxy so it can be found by that id, and its
                    // visible and background expressions bind like a control's.
                    var proxy = new ControlProxy(control) { VisibleExpression = definitionCell.VisibleExpression, BackgroundColorExpression = Expression(definitionCell, "background", "backgroundcolor") };
                    layout.RegisterControl(definitionCell.Id, proxy);
                    RegisterBindings(layout, proxy, definitionCell);
                }
                else if (definitionCell.VisibleExpression != null)
                {
                    // A layout without an id is not registered, but its visibility is still bound.
                    RegisterVisibleToggle(layout, new ControlProxy(control) { VisibleExpression = definitionCell.VisibleExpression }, definitionCell);
                }
            }

            // For a wrapper the node itself is the only child, so AddControl builds the control
            // inside the new frame through ControlMapping.
            var children = wrapsControl ? new List<LayoutDefinition> { definitionCell } : definitionCell.Children;
            if (children != null && children.Count > 0)
            {
                foreach (var child in children)
                {
                    // Only the final entry gets lastControl true, e.g. three children give false,
                    // false, true, so the container is laid out once after its last child.
                    AddControl(layout, child, definitionCell, control, child == children.Last());
                }
            }
            // The layout is laid out at the end even when it has no children.
            LayoutManager.RecalcLayoutSize(control);
        }

        /// <summary>
        /// A layout of the template takes the view as a child placed by the node's layout
        /// parameters; any other view gets it across its width at the top.
        /// </summary>
        private void AddControlToContainer(LayoutTemplate layout, UIView view, LayoutDefinition cell, object container, bool lastControl)
        {
            var superContainer = container as UIView;
            if (superContainer == null)
                return;
            var frameLayout = container as DWFrameLayout;
            // Without a node the view spans the width and is as high as its content.
            var param = cell != null ? new DWLayoutParam(cell) : new DWLayoutParam(SizingType.MatchParent, SizingType.WrapContent);
            // A frame layout that has layout parameters places the child itself; any other view,
            // including a frame layout whose Layout is null, gets the child as a subview
            // constrained only by the margins.
            if (frameLayout != null && frameLayout.Layout != null)
            {
                frameLayout.AddControl(view, param);
            }
            else
            {
                ModifyUIView.ManualAddSubview(superContainer, view);
                ModifyUIView.SetConstraintsForChild(superContainer, view, new DWConstraints(param.Margin));
            }
            // Lays out the container once per batch of children, after the last one.
            if (lastControl)
                RecalcLayoutSize(superContainer);
        }

        private void SetBorder(LayoutTemplate layout, UIView view, LayoutDefinition definition)
        {
            if (view == null)
                return;
            // A width of 0 or less leaves the layer's current border width.
            if (definition.BorderWidth > 0)
            {
                view.Layer.BorderWidth = definition.BorderWidth;
            }
            if (definition.BorderColor != null)
            {
                // The border colour is a template like other expressions, so a bound value follows
                // the data; a value that is no colour keeps the current border colour.
                new TextTemplate(definition.BorderColor).Bind(definition.CurrentContext, borderColor =>
                {
                    var color = ParseColor((string)borderColor);
                    if (color != null)
                        view.Layer.BorderColor = color.CGColor;
                });
            }
        }

        private void Linkify(DWTextView ui, Action click = null)
        {
            if (ui == null)
                return;
            // Data detectors only act on a text view that is not editable; with All, links, phone
            // numbers, addresses and similar text become tappable.
            ui.Editable = false;
            ui.DataDetectorTypes = UIDataDetectorType.All;
            if (click == null)
                return;
            // The recognizer fires on a tap anywhere on the text view, not only on detected text.
            var gestureRecognizer = new UITapGestureRecognizer(click);
            ui.AddGestureRecognizer(gestureRecognizer);
        }

        private void BindValueToButton(UIButton button, string value, bool openExternal)
        {
            if (button == null || string.IsNullOrEmpty(value))
                return;
            // Setting the tag to 1 marks the button as value-bound; the link handler is added
            // once, and a later refresh only replaces the value it opens.
            var bound = button.Tag == 1;
            button.Tag = 1;
            // Keyed by the button itself; entries stay in the dictionary for the life of this
            // LayoutManager.
            buttonValues[button] = value;
            if (bound)
                return;

            // The handler rewrites the value, so a "Youtube#" prefix is turned into a full link.
            button.TouchUpInside += (s, e) =>
            {
                string link;
                if (!buttonValues.TryGetValue(button, out link))
                    return;
                if (link.StartsWith("Youtube#"))
                {
                    link = link.Replace("Youtube#", "");
                    link = "https://www.youtube.com/watch?v=" + link + "&modestbranding=1";
                }

                // Only http(s), mailto and "fb"-prefixed values open as links; any other value
                // is left to the script's Click event of the button.
                if (link.StartsWith("http://") || link.StartsWith("https://") || link.StartsWith("mailto:") || link.StartsWith("fb"))
                {
                    // With openExternal the link goes to IOSOpenUrl.Open; otherwise it is opened
                    // in an in-app web view controller presented by UIHelper.
                    if (openExternal)
                    {
                        IOSOpenUrl.Open(link);
                    }
                    else
                    {
                        var webViewController = new WebViewController();
                        webViewController.BaseUrl = link;
                        if (link.EndsWith(".pdf") || link.Contains(".pdf"))
                        {
                            var webView = UIHelper.InitFullscreenWebView(link);
                            webView.ScalesPageToFit = true;
                            webViewController.Route("/", webView);
                        }
                        else
                        {
                            var webView = UIHelper.InitFullscreenWebView(link);
                            webViewController.Route("/", webView);
                        }
                        UIHelper.Present(webViewController);
                    }
                }
            };
        }

        /// <summary>
        /// The value each value-bound button opens, as last bound.
        /// </summary>
        private readonly Dictionary<UIButton, string> buttonValues = new Dictionary<UIButton, string>();

        /// <summary>
        /// Whether the device is an iPad.
        /// </summary>
        internal bool IsPad
        {
            get { return UIKit.UIDevice.CurrentDevice.UserInterfaceIdiom == UIKit.UIUserInterfaceIdiom.Pad; }
        }

        /// <summary>
        /// Shows a spinning progress indicator in the middle of the view until the view shows
        /// text.
        /// </summary>
        internal void ShowIndefiniteProgress(UIView view)
        {
            // At most one indicator per view: a second call while one is shown does nothing.
            if (view.Subviews.OfType<UIActivityIndicatorView>().Any())
                return;
            // Centred on the view's bounds at the time of the call; a later resize of the view
            // does not move it.
            var indicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.Gray) { Center = new CGPoint(view.Bounds.Width / 2, view.Bounds.Height / 2) };
            view.AddSubview(indicator);
            indicator.StartAnimating();
        }

        /// <summary>
        /// Shows the text to the user in place of the view's progress; dismissed is called when
        /// the user closes it. The text is kept on the view's screen when keepOnScreen is set.
        /// </summary>
        internal void ShowText(UIView view, string text, EventHandler dismissed, bool keepOnScreen)
        {
            // Every indicator on the view is removed, not only the one ShowIndefiniteProgress
            // added.
            foreach (var indicator in view.Subviews.OfType<UIActivityIndicatorView>().ToArray())
                indicator.RemoveFromSuperview();
            var alert = UIAlertController.Create(null, text, UIAlertControllerStyle.Alert);
            // The alert has a single OK button; dismissed is called with the view as sender, and a
            // null handler is skipped.
            alert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, action => dismissed?.Invoke(view, EventArgs.Empty)));
            // Walks from the key window's root to the topmost presented controller, since UIKit
            // presents only from a controller that is not already presenting another.
            var top = UIApplication.SharedApplication.KeyWindow?.RootViewController;
            while (top?.PresentedViewController != null)
                top = top.PresentedViewController;
            top?.PresentViewController(alert, true, null);
        }
    }


    /// <summary>
    /// Opens a link of one named type; for facebook and linkedin the name is resolved over the
    /// network before opening, and a name that failed to resolve makes later clicks do nothing.
    /// </summary>
    internal class ExternalLinkBinding
    {
        string input;

        string prefix;
        public Action Click { get; private set; }
        public string DisplayName { get; private set; }
        Action Open;
        Action<Action> Resolver;
        Func<string, bool> IsInputValid;
        Func<string, string> Convert;
        Func<string, string> Clean;

        /// <summary>
        /// Shared by all instances: once prefix plus name fails to resolve, every binding with the
        /// same prefix and name ignores clicks for the rest of the process.
        /// </summary>
        static HashSet<string> failed = new HashSet<string>();

        public ExternalLinkBinding(string type)
        {
            // ToLower follows the current culture; an unknown type sets none of the fields,
            // leaving Open null, so Click ends up doing nothing.
            switch (type.ToLower())
            {
                case "facebook":
                    Open = IOSApplicationOpen.OpenFacebook;
                    input = "facebook://example";
                    prefix = "fb://";
                    Resolver = ResolveFacebook;
                    IsInputValid = text => text.Contains("http://www.facebook.com/");
                    Convert = text => text.Replace("http://www.facebook.com/", "fb://profile/");
                    Clean = text => text.Replace("http://www.facebook.com/", "");
                    break;
                case "reports":
                    Open = IOSApplicationOpen.OpenReports;
                    input = "reports://example";
                    prefix = "preport://";
                    IsInputValid = text => text.Contains("http://www.report.com/");
                    break;
                case "linkedin":
                    Open = IOSApplicationOpen.OpenLinkedIn;
                    input = "linkedin://example-company";
                    prefix = "lnkin://";
                    Resolver = ResolveLinkedIn;
                    IsInputValid = text => text.Contains("http://www.linkedin.com/");
                    Clean = text => text.Replace("http://www.linkedin.com/", "");
                    break;
                case "download":
                    Open = IOSApplicationOpen.OpenDownload;
                    input = "download://google-chrome/id535886823";
                    prefix = "downloader://";
                    IsInputValid = text => text.Contains("appstore://google-chrome/id535886823");
                    Convert = text => text.Replace("appstore://google-chrome/id535886823", "itms-apps://itunes.apple.com/deeplink/app/id535886823");
                    break;
                case "youtube":
                    Open = IOSApplicationOpen.OpenYoutube;
                    input = "youtube://v=VIDEO_ID";
                    prefix = "youtube://";
                    IsInputValid = text => text.Contains("https://www.youtube.com/watch?v=");
                    Convert = text => "vnd.youtube://" + text.Replace("https://www.youtube.com/watch?v=", "");
                    break;
                case "twitter":
                    Open = IOSApplicationOpen.OpenTwitter;
                    input = "twitter://example";
                    prefix = "twitter://";
                    IsInputValid = text => text.Contains("http://www.twitter.com/");
                    Convert = text => "twitter://user?screen_name=" + text.Replace("http://www.twitter.com/", "");
                    break;
                case "share":
                    Open = IOSApplicationOpen.OpenShare;
                    input = "share://twitter.com,linkedin.com,facebook.com";
                    prefix = "sharethis://";
                    IsInputValid = text => text.Contains("twitter.com") || text.Contains("linkedin.com") || text.Contains("facebook.com");
                    break;
                case "mails":
                    Open = IOSApplicationOpen.OpenMails;
                    input = "mails://info@mail.example";
                    prefix = "mailto://";
                    IsInputValid = text => text.Contains("http://www.mails.com/");
                    break;
                case "binding":
                    Open = IOSApplicationOpen.OpenBinding;
                    input = "binding://example#share";
                    prefix = "binding://";
                    IsInputValid = text => text.Contains("http://www.binding.com/");
                    Convert = text => "binding://" + text.Replace("http://www.binding.com/", "");
                    break;
                case "whatsapp":
                    Open = IOSApplicationOpen.OpenWhatsApp;
                    input = "whatsapp://123456789";
                    prefix = "whatsapp://";
                    IsInputValid = text => text.Contains("http://www.whatsapp.com/");
                    break;
            }

            // CleanInput runs before DisplayName is taken, so the name shown and resolved is the
            // cleaned input.
            CleanInput();
            DisplayName = input;
            // Click starts as ResolveAndOpen; a successful SetResult replaces it with a direct
            // call to Open, so later clicks no longer resolve.
            Click = ResolveAndOpen;
        }

        void ResolveFacebook(Action completed)
        {
            // The Graph API names the page of the address; the request reads the answer without
            // checking for a fault, so a failed request rethrows here and completed is never
            // called.
            Task.Run(async () =>
            {
                // The name is escaped as one query value, so characters such as '/' and '?' in it
                // are encoded.
                var url = string.Format("https://graph.facebook.com/?id={0}", Uri.EscapeDataString(DisplayName));
                using (var client = new HttpClient())
                {
                    var answer = JObject.Parse(await client.GetStringAsync(url));
                    var id = (string)answer["id"];
                    // SetResult and completed run on a thread-pool thread, not the UI thread.
                    SetResult(id != null, id);
                }
                completed();
            });
        }

        void ResolveLinkedIn(Action completed)
        {
            Task.Run(async () =>
            {
                // A HEAD request checks only that the page answers with a success status; the body
                // is not read.
                var url = string.Format("https://www.linkedin.com/company/{0}", DisplayName);
                using (var client = new HttpClient())
                {
                    var request = new HttpRequestMessage(HttpMethod.Head, url);
                    var response = await client.SendAsync(request);
                    SetResult(response.IsSuccessStatusCode, DisplayName);
                }
                // completed is OpenInput, which opens after the result is set, or returns when
                // SetResult has put the name in failed.
                completed();
            });
        }

        void SetResult(bool ok, string name)
        {
            if (ok)
            {
                DisplayName = name;
                // The lambda reads Open when it is clicked, so it calls the wrapped Open assigned
                // below.
                Click = () => Open();
                // The previous opener is captured first, so the new Open passes it to
                // IOSApplicationOpen instead of calling itself.
                var openApp = Open;
                if (Convert != null)
                {
                    // input is rebuilt from the resolved name, so the URI opened uses it instead
                    // of the constructor's input.
                    input = Convert(DisplayName);
                    Open = () => IOSApplicationOpen.OpenUri(input, openApp);
                }
                else
                {
                    Open = () => IOSApplicationOpen.OpenApp(input, openApp);
                }
            }
            else
            {
                failed.Add(prefix + DisplayName);
            }
        }

        static Dictionary<string, string> lookup = new Dictionary<string, string>();
        static AppCommands actions;

        void ResolveAndOpen()
        {
            // Checked again in OpenInput because resolving may add the name in the meantime.
            if (failed.Contains(prefix + DisplayName)) return;
            var handler = Resolver;
            if (handler == null)
            {
                OpenInput();
                return;
            }

            // The resolver runs in the background and calls OpenInput when done, so ResolveAndOpen
            // returns before anything opens.
            handler(OpenInput);
        }

        void OpenInput()
        {
            if (failed.Contains(prefix + DisplayName)) return;
            if (Open == null) return;
            try
            {
                // An exception thrown while opening is logged and not rethrown to the caller.
                Open();
            }
            catch (Exception e)
            {
                Debug.LogError(Services.MessageType.Service, "{0}", e);
            }
        }

        void CleanInput()
        {
            var inputValid = IsInputValid;
            if (inputValid != null && Clean != null && inputValid(input))
            {
                input = Clean(input);
            }
        }
    }

    /// <summary>
    /// Base of the bindings a template registers: Update sets the proxy and the inherited value
    /// expression, which subclasses evaluate in Execute and in ExecuteForMeasureMode.
    /// </summary>
    internal abstract class ControlAssignment : Assignment
    {
        Pelvedor.Scripting.ControlProxy control;

        public Pelvedor.Scripting.ControlProxy Control
        {
            get
            {
                return control;
            }
        }

        /// <summary>
        /// Control stays null until Update is called, so Update must come before the first Execute.
        /// </summary>
        protected ControlAssignment()
            : base(null)
        {
        }

        public void Update(Pelvedor.Scripting.ControlProxy control, IExpression value)
        {
            this.control = control;
            this.value = value;
        }
    }

    internal class MapValueAssignment : ControlAssignment
    {
        IExpression lngExpression;
        IExpression titleExpression;

        /// <summary>
        /// Measure mode adds a pin at the value's latitude and then centres the map on the proxy's
        /// own latitude and longitude expressions; text that does not parse gives 0 under the
        /// current culture.
        /// </summary>
        public override void ExecuteForMeasureMode(object context)
        {
            DWMapView mapView = (Control.View as DWMapView);

            if (Control != null)
            {
                double latMapPointValue;
                double lngMapPointValue;
                double.TryParse((string)value.Execute(context), out latMapPointValue);
                double.TryParse((string)lngExpression.Execute(context), out lngMapPointValue);
                string title = titleExpression.Execute<string>(context);
                DWMapPoint mapPoint = new DWMapPoint(latMapPointValue, lngMapPointValue, title);

                mapView.AddMapPoint(mapPoint);

                double latMapCenterPointValue;
                double lngMapCenterPointValue;
                double.TryParse((string)Control.ValueExpression.Execute(context), out latMapCenterPointValue);
                double.TryParse((string)Control.LngExpression.Execute(context), out lngMapCenterPointValue);
                DWMapPoint mapCenterPoint = new DWMapPoint(latMapCenterPointValue, lngMapCenterPointValue, title);
                mapView.SetCenterLocation(mapCenterPoint);

                LayoutManager.RecalcLayoutSize(mapView);
            }
        }

        /// <summary>
        /// Unlike measure mode, Execute only centres the map without adding a pin, and calls
        /// OnFailLoaded after centring.
        /// </summary>
        public override void Execute(object context)
        {
            DWMapView mapView = (Control.View as DWMapView);

            if (value != null && Control != null)
            {
                double latMapCenterPointValue;
                double lngMapCenterPointValue;
                double.TryParse((string)value.Execute(context), out latMapCenterPointValue);
                double.TryParse((string)lngExpression.Execute(context), out lngMapCenterPointValue);
                string title = titleExpression.Execute<string>(context);
                DWMapPoint mapCenterPoint = new DWMapPoint(latMapCenterPointValue, lngMapCenterPointValue, title);
                mapView.SetCenterLocation(mapCenterPoint);
                mapView.OnFailLoaded();

                LayoutManager.RecalcLayoutSize(mapView);
            }
        }
    }

    internal class LocationPickerAssignment : ControlAssignment
    {
        IExpression lngExpression;

        /// <summary>
        /// Both modes write the value's text into the picker and lay it out again; Execute also
        /// requires a value.
        /// </summary>
        public override void ExecuteForMeasureMode(object context)
        {
            var ui = Control.View as DWLocationControl;
            if (Control != null)
            {
                ui.Location = (string)value.Execute(context);
                LayoutManager.RecalcLayoutSize(ui);
            }
        }

        public override void Execute(object context)
        {
            var ui = Control.View as DWLocationControl;
            if (value != null && Control != null)
            {
                ui.Location = (string)value.Execute(context);
                LayoutManager.RecalcLayoutSize(ui);
            }
        }
    }

    internal class ControlValueAssignment : ControlAssignment
    {
        public override void Execute(object context)
        {
            Bind(context, false);
            // The relayout follows the refresh only in Execute; measure mode refreshes without
            // laying out.
            LayoutManager.RecalcLayoutSize((UIView)Control.View);
        }

        public override void ExecuteForMeasureMode(object context)
        {
            Bind(context, true);
        }

        public void Bind(object context, bool measureModus)
        {
            var value = this.value.Execute(context);
            Control.Refresh(value);
        }
    }

    internal class CustomControlAssignment : ControlAssignment
    {
        Action<ControlProxy, object, bool> assignmentAction;

        /// <summary>
        /// Both modes call the same action, passing true only for measure mode.
        /// </summary>
        public override void Execute(object context)
        {
            assignmentAction(Control, context, false);
        }

        public override void ExecuteForMeasureMode(object context)
        {
            assignmentAction(Control, context, true);
        }
    }

    internal class VisibilityAssignment : ControlAssignment
    {
        public override void Execute(object context)
        {
            Bind(context);
        }

        public override void ExecuteForMeasureMode(object context)
        {
            Bind(context);
        }

        /// <summary>
        /// A value that does not parse as true counts as false and hides the control (its label
        /// and wrapper too); the template is laid out again, where a hidden control takes no room.
        /// </summary>
        public void Bind(object context)
        {
            bool result;
            // The value is turned into text first, so a bool true, 'True' or ' true ' shows the
            // control, while null, 'yes' or '1' hide it.
            bool.TryParse(System.Convert.ToString(value.Execute(context)), out result);
            Control.SetVisibility(result);
            // The relayout happens in measure mode too, unlike ControlValueAssignment.
            LayoutManager.RecalcLayoutSize((UIView)Control.View);
        }
    }

    internal class RepeaterAssignment : ControlAssignment
    {
        LayoutRepeaterDataSource repeater;

        public RepeaterAssignment(LayoutRepeaterDataSource repeater)
        {
            this.repeater = repeater;
        }

        /// <summary>
        /// The items of the repeater are the list the binding reads from the data item (e.g.
        /// items='{Orders}'); every item is built from the repeater's item template and bound to
        /// that item.
        /// </summary>
        void Assign(object context, bool measureOnly)
        {
            lock (this)
            {
                repeater.SetData(repeater.ReadItems(context), measureOnly, null);
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch instead of appending to the previous items. The lock
        /// only serialises calls on this same assignment instance.
        /// </summary>
        public override void Execute(object context)
        {
            Assign(context, false);
            // After a full bind the repeater's own view is laid out; measure mode skips this.
            LayoutManager.RecalcLayoutSize(repeater.View);
        }

        public override void ExecuteForMeasureMode(object context)
        {
            Assign(context, true);
        }
    }

    /// <summary>
    /// Remembers the data item a text field was filled from, so Submit can write what was typed
    /// back into the field the value binding names (e.g. text='{Name}').
    /// </summary>
    internal class InputValueAssignment : ControlAssignment, IInputControl
    {
        /// <summary>
        /// The context of the last Execute or measure pass; Bind writes the typed text into this
        /// object.
        /// </summary>
        object boundData;

        /// <summary>
        /// The binding as written in the template, e.g. "{Name}".
        /// </summary>
        public string Template { get; set; }

        public override object OrigTarget { get { return this; } }

        public bool IsRequired { set { } }
        public string DataType { set { } }
        public DataModel.WSInputParameter ParameterBinding { set { } }

        public override void Execute(object context)
        {
            boundData = context;
        }

        public override void ExecuteForMeasureMode(object context)
        {
            boundData = context;
        }

        /// <summary>
        /// Only a binding that is one field, e.g. '{Name}', names where the text goes; a
        /// template with other text around the field is not written back.
        /// </summary>
        public void Bind()
        {
            var textField = Control.View as UITextField;
            // The pattern accepts one field in braces with optional spaces, e.g. '{ Name }' gives
            // 'Name' and '{A.B}' the single key 'A.B'; '{Name:N2}', '{A,B}' or 'Hi {Name}' do not
            // match and nothing is written.
            var match = System.Text.RegularExpressions.Regex.Match(Template ?? "", @"^\{\s*([^{}:,\s]+)\s*\}$");
            if (textField == null || boundData == null || !match.Success)
                return;
            var field = match.Groups[1].Value;
            // Only three data shapes are written: CMSListContent, a string-to-object dictionary or
            // a string-to-string one; any other data item is left unchanged, and the text is
            // always stored as a string.
            if (boundData is CMSListContent)
                ((CMSListContent)boundData)[field] = textField.Text;
            else if (boundData is IDictionary<string, object>)
                ((IDictionary<string, object>)boundData)[field] = textField.Text;
            else if (boundData is IDictionary<string, string>)
                ((IDictionary<string, string>)boundData)[field] = textField.Text;
        }

        /// <summary>
        /// Clears only the text field; the bound data item keeps the value last written to it.
        /// </summary>
        public void Reset()
        {
            var textField = Control.View as UITextField;
            if (textField != null)
                textField.Text = string.Empty;
        }

        public object Value
        {
            // The current text of the field, or null when the view is not a UITextField.
            get { return (Control.View as UITextField)?.Text; }
        }

        /// <summary>
        /// Drops the data item, so a later Bind writes nothing until the next Execute.
        /// </summary>
        public void Dispose()
        {
            boundData = null;
        }

        /// <summary>
        /// There is no control data binding; the text reaches the data item through Bind instead.
        /// </summary>
        IControlDataBinding IInputControl.Binding { get { return null; } }

        Scene IInputControl.Scene { get { return Scene.Of((object)this as UIKit.UIResponder); } }
    }

    internal class ControlScope : Scope
    {
        private LayoutTemplate layout;
        public override void DoUnwireEvents()
        {
        }
    }
}
