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
    internal class LayoutManager
    {
        public static LayoutManager Current = new LayoutManager();

        private static Dictionary<string, LayoutDefinition> _templateStore;
        private StringLookup<LayoutDefinition> templates;

        internal Dictionary<string, string> Files;

        internal StringLookup<LayoutDefinition> Templates
        {
            get
            {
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
            templates = new StringLookup<LayoutDefinition>();
            if (Files == null)
                return;
            foreach (var file in Files)
            {
                var xml = file.Value;
                if (xml != null && xml.EndsWith(".xml", StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(xml))
                    xml = System.IO.File.ReadAllText(xml);
                try
                {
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

        public void Build(LayoutTemplate layout, LayoutDefinition definitionCell, object container)
        {
            // Every build enables the signature accept button before the layout is created.
            DWSignature.AcceptButton = true;
            InternalBuild(layout, definitionCell, container);
        }

        private Dictionary<string, Func<LayoutTemplate, LayoutDefinition, object>> ControlMapping = new Dictionary<string, Func<LayoutTemplate, LayoutDefinition, object>>()
        {
            {"Label", (layout, cell)=> new DWLabel()},
            {"Divider", (layout, cell)=> new DWTextView(){
                    BackgroundColor = UIColor.Gray,
                    TextColor = UIColor.Gray,
                    Font = UIFont.SystemFontOfSize(UIFont.SystemFontSize/3),
                }
            },
            {"Button", (layout, cell)=> new DWButton()},
            {"TextField", (layout, cell)=> new DWTextField()},
            {"Signature", (layout, cell)=> new DWSignature()},
            {"Rating", (layout, cell)=> new DWRatingControl()},
            {"LookupField", (layout, cell)=> new DWLookupField()},
            {"DatePicker", (layout, cell)=> new DWDatePickerView()},
            {"ZxingScannerControl",  (layout, cell)=> new LayoutRepeaterDataSource(layout, cell)},
            {"ListView",  (layout, cell)=> new LayoutRepeaterDataSource(layout, cell)},
            {"Progress", (layout, cell)=> new DWUIProgressView()},
            {"Location", (layout, cell)=> new DWLocationControl()},
            {"AddressSearchBar", (layout, cell)=> new DWAdvancedSearchBar()},
            {"TabView", (layout, cell)=> new DWTabView()},
            {"MapView", (layout, cell)=> new DWMapView()},
        };

        private IControlDataBinding binding;
        private static int inputTag = 100;

        private void AddControl(LayoutTemplate layout, ILayoutTemplateControl control, LayoutDefinition cell, object container, bool lastControl)
        {
            control.EnsureChildren();
            var type = control.GetType().Name;
            Func<LayoutTemplate, LayoutDefinition, object> managerSimpleBuilder;
            object ui;

            // The flag is consumed on first use so only the first control built for this layout
            // sets the ModifyUITextView offset from the layout height. Height must have a value
            // here, or .Value throws.
            if (layout.UsesHackForUiKitHack)
            {
                layout.UsesHackForUiKitHack = false;
                ModifyUITextView.offset = layout.Height.Value;
            }
            // Control types found in ControlMapping are created directly by name; any other type
            // goes through the layout engine with its own event scope and binding.
            if (ControlMapping.TryGetValue(type, out managerSimpleBuilder))
            {
                ui = managerSimpleBuilder(layout, cell);
            }
            else
            {
                var objectHandleScope = new EventScope(cell.CurrentScope);
                control.ScopeRef = objectHandleScope;

                // The scope's "this" slot is pointed at the control's own scope, so "this" inside
                // the control's expressions resolves to the control. IndexOf returns -1 when the
                // scope has no "this" variable, and that index throws.
                objectHandleScope.Scopes[objectHandleScope.Variables.IndexOf("this")] = control.ScopeRef;
                binding = new ControlDataBinding(control, cell);
                ui = layout.LayoutEngine.Layout(control, cell.CurrentContext, objectHandleScope, binding);
            }

            var unachedLayoutCell = layout as UnattachedLayoutTemplate;
            if (unachedLayoutCell != null)
            {
                unachedLayoutCell.Control = (UIView)ui;
            }

            // Repeaters are not added to the container here; only the local container variable is
            // swapped for the repeater's view.
            if (ui is LayoutRepeaterDataSource)
            {
                LayoutRepeaterDataSource screenCell = ui as LayoutRepeaterDataSource;

                container = screenCell.ui;
            }
            else
            {
                AddControlToContainer(layout, control, control as LayoutDefinition, container, lastControl);
            }
        }

        private void EnsureBorder(LayoutTemplate layout, LayoutDefinition definition)
        {
            var viewWithBorder = layout.Control as IDWViewWithMarginBorder;
            if (viewWithBorder == null)
                return;
            viewWithBorder.MarginBorderBottomSize = GetBorderSize(layout, definition);
            viewWithBorder.MarginBorderTopSize = GetBorderSize(layout, definition);
            viewWithBorder.MarginBorderLeftSize = GetBorderSize(layout, definition);
            viewWithBorder.MarginBorderRightSize = GetBorderSize(layout, definition);
        }

        private void ButtonOnClick(DWButton ui, LayoutTemplate layout, LayoutDefinition cell)
        {
            ui.TouchUpInside += (s, e) =>
            {
                layout.Events.Clicked.Execute(cell.CurrentContext);
            };
        }

        private void RegisterControl(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
        {
            // Format is read once here, not on each refresh, so a later change to the format
            // expression is not picked up. An empty format falls back to the plain string
            // conversion of the value.
            var label = control as LabelProxy;
            if (label != null)
            {
                string format = label.Format.Execute<string>(cell.CurrentContext);

                label.OnRefresh(obj =>
                {
                    string result;
                    if (string.IsNullOrEmpty(format))
                    {
                        object value2 = label.Value.Execute(cell.CurrentContext);
                        result = BindingConverter.ConvertToString(value2);
                    }
                    else
                    {
                        result = string.Format(format, label.Value.Execute(cell.CurrentContext));
                    }
                    object value = result;
                    // The output-format expression receives the already formatted string as an
                    // extra argument; its result replaces the label text.
                    if (label.OutputFormat != null)
                    {
                        string str = label.OutputFormat.Execute<string>(cell.CurrentContext, value);
                        label.Text = str;
                    }
                    else
                    {
                        label.Text = value as string;
                    }
                    label.RecalcLayoutSize();
                });
                switch (label.StoreType)
                {
                    case "Hidden":
                        label.Hidden = true;
                        break;
                    case "Email":
                        // Email and phone labels pass a tap handler to Linkify, but "Store" labels
                        // pass none. Linkify assumes the control is a DWTextView; any other
                        // control type makes the cast null.
                        Linkify(layout.Control as DWTextView, label.AutoLinkMail);
                        break;
                    case "Phone":
                        Linkify(layout.Control as DWTextView, label.AutoLinkPhone);
                        break;
                    case "Store":
                        label.OnRefresh(obj =>
                        {
                            LayoutManager.RecalcLayoutSize((UIView)layout.Control);
                        });
                        Linkify(layout.Control as DWTextView);
                        break;
                    default:
                        break;
                }
            }

            var button = control as ButtonProxy;
            if (button != null)
            {
                var proxy = button;
                proxy.OnRefresh(obj => proxy.Text = proxy.Caption.Execute<string>(cell.CurrentContext));

                bool openExternal = proxy.OpenExternal;
                proxy.OnRefresh(obj => BindValueToButton(layout.Control as DWButton, proxy.Value.Execute<string>(cell.CurrentContext), openExternal));
                // Buttons return early, so none of the control-type checks below run for a button
                // proxy.
                return;
            }

            var locationControl = layout.Control as DWLocationControl;
            if (locationControl != null)
            {
                var proxy = control as LocationProxy;

                if (proxy.ControlMode != null)
                {
                    proxy.ControlMode.Bind(cell.CurrentContext, mode =>
                    {
                        if (((string)mode).Equals("ReadOnly", StringComparison.CurrentCultureIgnoreCase)) locationControl.Mode = DWLocationControl.LocationMode.ReadOnly;
                        else if (((string)mode).Equals("Edit", StringComparison.CurrentCultureIgnoreCase)) locationControl.Mode = DWLocationControl.LocationMode.Edit;
                    });
                }
                if (proxy.Separator != null)
                {
                    proxy.Separator.Bind(cell.CurrentContext, separator => { locationControl.Separator = (string)separator; });
                }
            }

            var mapView = layout.Control as DWMapView;
            if (mapView != null)
            {
                var mapProxy = control as MapViewProxy;
                if (mapProxy.ZoomLevel != null)
                {
                    mapProxy.ZoomLevel.Bind(cell.CurrentContext, zoomLevelString =>
                    {
                        int zoomLevel;
                        // Zoom falls back to 2 when the bound value is not an integer. The cast
                        // assumes the bound value is a string.
                        if (!Int32.TryParse((string)zoomLevelString, out zoomLevel)) zoomLevel = 2;
                        mapView.ZoomLevel = zoomLevel;
                    });
                }
                if (mapProxy.ZoomEnabled != null)
                {
                    mapProxy.ZoomEnabled.Bind(cell.CurrentContext, zoomEnabled =>
                    {
                        bool flag;
                        // Each map flag has its own fallback when it does not parse as a boolean:
                        // zoom and user location default to on, fixed location and detail map to
                        // off.
                        if (!Boolean.TryParse((string)zoomEnabled, out flag)) flag = true;
                        mapView.ZoomEnabled = flag;
                    });
                }
                if (mapProxy.FixedLocation != null)
                {
                    mapProxy.FixedLocation.Bind(cell.CurrentContext, fixedLocation =>
                    {
                        bool flag;
                        if (!Boolean.TryParse((string)fixedLocation, out flag)) flag = false;
                        mapView.FixedLocation = flag;
                    });
                }
                if (mapProxy.ShowUserLocation != null)
                {
                    mapProxy.ShowUserLocation.Bind(cell.CurrentContext, showUserLocation =>
                    {
                        bool flag;
                        if (!Boolean.TryParse((string)showUserLocation, out flag)) flag = true;
                        mapView.ShowUserLocation = flag;
                    });
                }
                // Returns when ShowDetail is unbound, and this also skips every control check
                // further down in this method.
                if (mapProxy.ShowDetail == null) return;
                mapProxy.ShowDetail.Bind(cell.CurrentContext, showDetailMap =>
                {
                    bool flag;
                    if (!Boolean.TryParse((string)showDetailMap, out flag)) flag = false;
                    mapView.ShowDetailMap = flag;
                });
            }

            var ratingControl = layout.Control as DWRatingControl;
            if (ratingControl != null)
            {
                if (control.BackgroundColor != null)
                {
                    control.BackgroundColor.Bind(cell.CurrentContext, color => { ratingControl.SelectedBackgroundColor = UIColorHelper.Parse((string)color); });
                }
                // Returning here also skips the later control checks when Color is unbound; the
                // same happens below for a missing StrokeThickness.
                if (control.Color == null) return;
                control.Color.Bind(cell.CurrentContext, color => ratingControl.FillColor = UIColorHelper.Parse((string)color));
            }

            var signature = layout.Control as DWSignature;
            if (signature != null)
            {
                if (control.Color != null)
                {
                    control.Color.Bind(cell.CurrentContext, colorString =>
                    {
                        if (String.IsNullOrWhiteSpace((string)colorString)) return;
                        signature.Settings.StrokeColor = UIColorHelper.Parse((string)colorString);
                    });
                }
                if (control.StrokeThickness == null) return;
                control.StrokeThickness.Bind(cell.CurrentContext, strokeThickness =>
                {
                    if (String.IsNullOrWhiteSpace((string)strokeThickness)) return;
                    float strokeWidth;
                    // Blank input leaves the current width untouched, while text that does not
                    // parse falls back to a width of 5.
                    if (!Single.TryParse((string)strokeThickness, out strokeWidth)) strokeWidth = 5f;
                    signature.Settings.StrokeWidth = strokeWidth;
                });
            }

            var lookupField = layout.Control as DWLookupField;
            if (lookupField != null)
            {
                var lookupProxy = (LookupProxy)control;
                lookupProxy.Value.Bind(cell.CurrentContext, valueObj =>
                {
                    var valueStr = valueObj as string;
                    // The lookup indicator shows "?" whenever the value is empty, not a string, or
                    // has no display text.
                    if (!string.IsNullOrEmpty(valueStr))
                    {
                        var displayText = ControlHelper.LookupDisplayText(cell, valueStr, lookupProxy);
                        if (displayText != null)
                        {
                            displayText.Bind(null, indicator => { lookupField.Indicator = (string)indicator; });
                            return;
                        }
                    }
                    lookupField.Indicator = "?";
                });
            }

            var tabs = layout.Control as DWTabView;
            if (tabs != null)
            {
                var proxy = (TabViewProxy)control;

                System.Action updateControlsAction = () =>
                {
                    if (proxy.AssignUpdateControlsAction != null)
                    {
                        proxy.AssignUpdateControlsAction.Execute(cell.CurrentContext);
                    }
                };

                if (proxy.Color != null)
                {
                    proxy.Color.Bind(cell.CurrentContext, colorString => tabs.TabBackgroundColor = UIColorHelper.Parse((string)colorString));
                }
                if (proxy.SelectionColor != null)
                {
                    proxy.SelectionColor.Bind(cell.CurrentContext, colorString => tabs.TabSelectionBackgroundColor = UIColorHelper.Parse((string)colorString));
                }
                foreach (var tab in proxy.Tabs)
                {
                    tabs.PageNames.Add(tab.PageName);
                }
                // Selecting a tab writes the new index back through the Index expression before
                // the update action runs, so scripts see the updated index.
                tabs.TabSelected += (sender, args) =>
                {
                    proxy.Index.Execute(cell.CurrentContext, tabs.Index);
                    updateControlsAction();
                };
                // reloadIndex clears the tabs and adds the page names again. The loop above has
                // already added them once before this call, so whether names repeat depends on
                // what Reset clears.
                System.Action reloadIndex = () =>
                {
                    tabs.Reset();
                    foreach (var tab in proxy.Tabs)
                    {
                        tabs.PageNames.Add(tab.PageName);
                    }
                    tabs.Index = proxy.Index.Execute<int>(cell.CurrentContext);
                };
                reloadIndex();
            }

            var result = layout.Control as DWAdvancedSearchBar;
            if (result != null)
            {
                if (control.Placeholder != null)
                {
                    control.Placeholder.Bind(cell.CurrentContext, ph => { result.Placeholder = (string)ph; });
                }
            }

            var datePicker = layout.Control as DWDatePickerView;
            if (datePicker != null)
            {
                if (control.DatePickerMode != null)
                {
                    control.DatePickerMode.Bind(cell.CurrentContext, modeCode => datePicker.Mode = (string)modeCode);
                }
                if (control.OutputFormat != null)
                {
                    control.OutputFormat.Bind(cell.CurrentContext, outputFormat =>
                    {
                        datePicker.OutputFormat = outputFormat as string;
                    });
                }
                if (control.DisplayFormat != null)
                {
                    control.DisplayFormat.Bind(cell.CurrentContext,
                                               displayFormat => { datePicker.DisplayFormatPattern = (string)displayFormat; });
                }
            }

            var textField = layout.Control as DWTextField;
            if (textField != null)
            {
                var proxy = (TextFieldProxy)control;

                Func<string, string> reformatOrReturnInput = input =>
                {
                    if (proxy.Format == null)
                    {
                        return input;
                    }
                    var format = proxy.Format.Execute<string>(cell.CurrentContext);
                    return string.IsNullOrEmpty(format) ? input : string.Format(format, input);
                };

                proxy.Value.Bind(cell.CurrentContext, value =>
                {
                    string apply;
                    // Date fields accept a DateTime or a decimal; a decimal is read as an OLE
                    // Automation date, then shown in local time. Any other value uses ToString,
                    // which throws on null.
                    if (proxy.Type == "Date" && (value is DateTime || value is decimal))
                    {
                        var date = value is DateTime ? (DateTime)value : DateTime.FromOADate(System.Convert.ToDouble(value));
                        apply = reformatOrReturnInput(date.ToLocalTime().ToString());
                    }
                    else
                    {
                        apply = reformatOrReturnInput(value.ToString());
                    }
                    textField.Text = apply;
                });

                // Pressing return dismisses the keyboard and lets the default return handling
                // proceed.
                textField.ShouldReturn += _ =>
                {
                    textField.ResignFirstResponder();
                    return true;
                };
            }
        }

        private void RegisterVisibleToggle(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
        {
            if (control.Visible != null)
            {
                control.OnRefresh(obj =>
                {
                    LayoutManager.RecalcLayoutSize((UIView)layout.Control);
                });
                var visibilityAssignment = new VisibilityAssignment();
                visibilityAssignment.Update(control, control.Visible);
                visibilityAssignment.Bind(cell.CurrentContext);

                // A value that does not parse as true counts as false and hides the control.
                // Showing a control removes its view and adds it back to the parent only when not
                // animated, so an animated control is left detached.
                control.Visible.Bind(cell.CurrentContext, obj =>
                {
                    bool result;
                    bool.TryParse(System.Convert.ToString(obj), out result);

                    if (result)
                    {
                        (control.LayoutTemplate.Control as UIView).RemoveFromSuperview();

                        if (!control.Animated)
                        {
                            (control.LayoutTemplate.Parent as UIView).AddSubview(control.LayoutTemplate.Control as UIView);
                        }

                        control.LayoutTemplate.Control.Hidden = false;
                    }
                    else
                    {
                        (control.LayoutTemplate.Control as UIView).RemoveFromSuperview();
                        control.LayoutTemplate.Control.Hidden = true;
                    }
                    LayoutManager.RecalcLayoutSize((UIView)layout.Control);
                });
                // Integer display variables also trigger a relayout whenever their value changes.
                if (control.Visible is DisplayIntVariableExpression)
                {
                    ((DisplayIntVariableExpression)control.Visible).OnChange(_ =>
                    {
                        LayoutManager.RecalcLayoutSize((UIView)layout.Control);
                    });
                }
            }
        }

        private void RegisterBindings(LayoutTemplate layout, ControlProxy control, LayoutDefinition cell)
        {
            RegisterControl(layout, control, cell);
            RegisterVisibleToggle(layout, control, cell);
        }

        public static void RecalcLayoutSize(UIView view)
        {
            ModifyUIView.Layout(view);
        }

        private void AfterBindingControl(LayoutTemplate layout, ILayoutTemplateControl control, LayoutDefinition definition)
        {
            // Assumes the control is a LayoutDefinition; any other type makes the cast null and
            // this line throws.
            var container = (control as LayoutDefinition).LayoutTemplate.Control;

            EnsureBorder(layout, definition);

            if (container as DWTextView != null)
            {
                (container as DWTextView).Editable = false;
                ModifyUITextView.Layout(container as DWTextView);
            }

            // Bindings are registered only when the definition's scope is an event scope whose
            // sender is a control proxy.
            if (definition.CurrentScope is EventScope)
            {
                if ((definition.CurrentScope as EventScope).Sender is ControlProxy)
                {
                    RegisterBindings(layout, (definition.CurrentScope as EventScope).Sender as ControlProxy, definition);
                }
            }
        }

        private void InternalBuild(LayoutTemplate layout, LayoutDefinition definitionCell, object container)
        {
            // Repeaters skip container redirection. For other layouts, a horizontal collection
            // view gets a fresh cell whose ContentView becomes the real container, and a
            // ScreenCell hands over its page view instead.
            if (!(layout is LayoutRepeaterDataSource))
            {
                if (container is HorizontalCollectionView)
                {
                    var cell = new DWCollectionViewCell(layout, definitionCell);

                    // The parent definition's template keeps a reference to the new collection
                    // cell; this assumes definitionCell.Parent is set and is a LayoutDefinition.
                    var banner = ((LayoutDefinition)definitionCell.Parent).LayoutTemplate;
                    banner.CollectionViewCell = cell;
                    container = cell.ContentView;
                }
                else if (container is ScreenCell)
                {
                    var seiteView = (ScreenCell)container;

                    container = (UIView)seiteView.SeiteView.LayoutTemplate;
                    seiteView.LayoutTemplate = layout as IDWScreenCellControl;
                }
            }

            // An explicit width wins; otherwise the parent's already-computed ActualWidth is
            // inherited. With no width and no parent, ActualWidth keeps whatever value it already
            // had.
            if (definitionCell.Width != null)
            {
                definitionCell.ActualWidth = definitionCell.Width.Value;
            }
            else
            {
                if (definitionCell.Parent != null)
                {
                    definitionCell.ActualWidth = ((LayoutDefinition)definitionCell.Parent).ActualWidth;
                }
            }

            var control = layout.Control;
            // Only a control that is not yet parented is attached and populated, so building the
            // same layout twice does not add it or its children a second time.
            if (control != null && control.Parent == null)
            {
                LayoutManager.RecalcLayoutSize((UIView)control);
                if (container is UIView)
                {
                    if (((UIView)container).Subviews.Length > 1)
                        Console.Write("More than one subviews!");
                    if (((UIView)container).Subviews.Length == 0)
                        Console.Write("No child subviews!");
                }

                var superContainer = container as UIView;
                if (superContainer != null)
                {
                    ModifyUIView.ManualAddSubview(superContainer, (UIView)layout.Control);
                }

                if (layout.Children != null && layout.Children.Count > 0)
                {
                    // Screen-cell layouts register their children as sub-items of the definition;
                    // others build each child now, flagging the last one so the container knows
                    // the list is complete.
                    if (layout is IDWScreenCell)
                        foreach (var child in layout.Children)
                        {
                            definitionCell.AddSubItem(child);
                        }
                    else
                        foreach (var child in (control as ILayoutTemplateControl).Children)
                        {
                            AddControl(layout, child, definitionCell, control, child == layout.Children.Last());
                        }
                }

                if (layout.Constraints != null)
                {
                    // When the layout is attached without a UIView container, superContainer is
                    // null at this point.
                    ModifyUIView.SetConstraintsForChild(superContainer, (UIView)layout.Control, layout.Constraints);
                }
            }
        }

        private void AddControlToContainer(LayoutTemplate layout, ILayoutTemplateControl control, DWLayoutParam param, object container, bool lastControl, float parallaxSpeed = 1f)
        {
            var view = (control as LayoutDefinition).LayoutTemplate.Control as UIView;
            var superContainer = container as UIView;
            if (superContainer != null)
            {
                ModifyUIView.ManualAddSubview(superContainer, view);
                RecalcLayoutSize(view);
                ModifyUIView.SetConstraintsForChild(superContainer, view, param.Constraints);
            }
        }

        private void AddControlToContainer(LayoutTemplate layout, ILayoutTemplateControl control, LayoutDefinition cell, object container, bool lastControl)
        {
            var view = (control as LayoutDefinition).LayoutTemplate.Control as UIView;
            var superContainer = container as UIView;

            if (superContainer != null)
            {
                (view as DWLayoutControl).DefinedOuterWidth = cell.Width;

                if (cell.Height != null)
                {
                    (view as DWLayoutControl).DefinedHeight = cell.Height;
                }
                RecalcLayoutSize(view);

                // Layouts whose parallax speed is below 1.1 are linked to their view and the
                // parent's scroll layout is redone. The parent cast assumes cell.Parent is a
                // LayoutDefinition.
                if (layout is ILayoutDefinition && ((ILayoutDefinition)layout).ParallaxSpeed < 1.1f)
                {
                    var definition = (ILayoutDefinition)layout;
                    ModifyUIView.ManualAddSubview(superContainer, view);
                    ModifyUIView.SetConstraintsForChild(superContainer, view, new DWConstraints());
                    definition.UiLinkUp(view);
                    ModifyUIScrollView.Layout(((LayoutDefinition)cell.Parent).LayoutTemplate);
                }
                else
                {
                    ModifyUIView.ManualAddSubview(superContainer, view);
                    ModifyUIView.SetConstraintsForChild(superContainer, view, new DWConstraints());
                }
            }
        }

        private void SetBorder(LayoutTemplate layout, UIView view, LayoutDefinition definition)
        {
            if (definition.BorderSize != null)
            {
                definition.BinderBorderSize(layout, view.Layer, "0");
            }
            else
            {
                definition.BinderBorderSizeWrite(layout, view.Layer);
            }
            if (definition.BorderColor != null)
            {
                definition.BorderColor.Bind(definition.CurrentContext, borderSize => { view.Layer.BorderColor = UIColorHelper.Parse((string)borderSize).CGColor; });
            }
        }

        private void Linkify(DWTextView ui, Action click = null)
        {
            ui.Editable = false;
            ui.DataDetectorTypes = UIDataDetectorType.All;
            var gestureRecognizer = new UITapGestureRecognizer(click);
            ui.AddGestureRecognizer(gestureRecognizer);
        }

        private void BindValueToButton(UIButton button, string value, bool openExternal)
        {
            button.SetTitle(value, UIControlState.Normal);
            // Setting the tag to 1 marks the button as value-bound.
            button.Tag = 1;

            // A new handler is added on every call, so repeated refreshes stack handlers on the
            // same button. The handler also rewrites the captured value, so a "Youtube#" prefix is
            // turned into a full link only on the first tap.
            button.TouchUpInside += (s, e) =>
            {
                if (value.StartsWith("Youtube#"))
                {
                    value = value.Replace("Youtube#", "");
                    value = "https://www.youtube.com/watch?v=" + value + "&modestbranding=1";
                }

                // Only http(s), mailto and "fb"-prefixed values open as links; anything else runs
                // the shared "clicked" action, which must be present in actionLookup.
                if (value.StartsWith("http://") || value.StartsWith("https://") || value.StartsWith("mailto:") || value.StartsWith("fb"))
                {
                    if (openExternal)
                    {
                        IOSOpenUrl.Open(value);
                    }
                    else
                    {
                        var webViewController = new WebViewController();
                        webViewController.BaseUrl = value;
                        // The ".pdf" check also matches PDFs with query strings. PDFs are scaled
                        // to fit the page; other pages are routed the same way but without
                        // scaling.
                        if (value.EndsWith(".pdf") || value.Contains(".pdf"))
                        {
                            var webView = UIHelper.InitFullscreenWebView(value);
                            webView.ScalesPageToFit = true;
                            webViewController.Route("/", webView);
                        }
                        else
                        {
                            var webView = UIHelper.InitFullscreenWebView(value);
                            webViewController.Route("/", webView);
                        }
                        Root.current.Present(webViewController, null);
                    }
                }
                else
                {
                    var clicked = Definitions.actionLookup["clicked"];
                    ((Action)clicked)();
                }
            };
        }
    }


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
        /// The failure set is static, so a link that failed to resolve stays blocked for all
        /// instances until the process ends.
        /// </summary>
        static HashSet<string> failed = new HashSet<string>();

        /// <summary>
        /// An unrecognised type leaves every delegate null, so a click then does nothing because
        /// Open is null.
        /// </summary>
        public ExternalLinkBinding(string type)
        {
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

            // CleanInput runs before DisplayName is set, so the display name is the cleaned input
            // when both a validity check and a Clean function apply.
            CleanInput();
            DisplayName = input;
            Click = ResolveAndOpen;
        }

        void ResolveFacebook(Action completed)
        {
            var client = new FacebookClient(Definitions.FacebookAuthToken);
            var parameters = new Dictionary<string, object>();
            parameters["url"] = DisplayName;
            client.GetTaskAsync(string.Format("{0}", new object[] { "" }), parameters).ContinueWith(
                delegate (Task<object> task)
                {
                    // Reads task.Result without checking for a fault, so a failed request rethrows
                    // here and completed is never called.
                    var user = ((FacebookObject<User>)(task.Result)).Data;
                    SetResult(user != null, user != null ? user.id : null);
                    completed();
                },
                TaskContinuationOptions.None);
        }

        void ResolveLinkedIn(Action completed)
        {
            // A HEAD request to the company page decides success; an exception skips both
            // SetResult and completed.
            Task.Run(async () =>
            {
                var url = string.Format("https://www.linkedin.com/company/{0}", DisplayName);
                using (var client = new HttpClient())
                {
                    var request = new HttpRequestMessage(HttpMethod.Head, url);
                    var response = await client.SendAsync(request);
                    SetResult(response.IsSuccessStatusCode, DisplayName);
                }
                completed();
            });
        }

        /// <summary>
        /// On success, the app opener captured before the swap is the fallback: converted links
        /// open as a URI, and other input opens as an app link. On failure, the prefixed name is
        /// recorded so later clicks return at once.
        /// </summary>
        void SetResult(bool ok, string name)
        {
            if (ok)
            {
                DisplayName = name;
                Click = () => Open();
                var openApp = Open;
                if (Convert != null)
                {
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
            // Resolvers run asynchronously and call OpenInput when finished; it checks the failed
            // set again so a failed resolution does not open anything.
            if (failed.Contains(prefix + DisplayName)) return;
            var handler = Resolver;
            if (handler == null)
            {
                OpenInput();
                return;
            }

            handler(OpenInput);
        }

        void OpenInput()
        {
            if (failed.Contains(prefix + DisplayName)) return;
            if (Open == null) return;
            try
            {
                Open();
            }
            catch (Exception e)
            {
                Definitions.Log.Error(e.ToString());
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
        /// Adds a map point from this assignment's expressions, then centers on the control's own
        /// coordinates. Text that does not parse as a coordinate becomes 0.
        /// </summary>
        public override void ExecuteForMeasureMode(object context)
        {
            DWMapView mapView = (Control.LayoutTemplate.Control as DWMapView);

            // The mapView line above already dereferences Control, so this null check cannot stop
            // an exception there; the same holds in the other assignments below.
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
                double.TryParse((string)Control.Value.Execute(context), out latMapCenterPointValue);
                double.TryParse((string)Control.LngExpression.Execute(context), out lngMapCenterPointValue);
                DWMapPoint mapCenterPoint = new DWMapPoint(latMapCenterPointValue, lngMapCenterPointValue, title);
                mapView.SetCenterLocation(mapCenterPoint);

                LayoutManager.RecalcLayoutSize(mapView);
            }
        }

        public override void Execute(object context)
        {
            DWMapView mapView = (Control.LayoutTemplate.Control as DWMapView);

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

        public override void ExecuteForMeasureMode(object context)
        {
            var ui = Control.LayoutTemplate.Control as DWLocationControl;
            if (Control != null)
            {
                ui.Location = (string)value.Execute(context);
                LayoutManager.RecalcLayoutSize(ui);
            }
        }

        public override void Execute(object context)
        {
            var ui = Control.LayoutTemplate.Control as DWLocationControl;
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
            LayoutManager.RecalcLayoutSize((UIView)Control.LayoutTemplate.Control);
        }

        public override void ExecuteForMeasureMode(object context)
        {
            Bind(context, true);
        }

        /// <summary>
        /// measureModus has no effect; both modes refresh the control with the evaluated value.
        /// </summary>
        public void Bind(object context, bool measureModus)
        {
            var value = this.value.Execute(context);
            Control.Refresh(value);
        }
    }

    internal class CustomControlAssignment : ControlAssignment
    {
        Action<ControlProxy, object, bool> assignmentAction;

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

        public void Bind(object context)
        {
            Control.Value.Bind(context, valueObj =>
            {
            });
        }
    }

    internal class RepeaterAssignment : Assignment
    {
        ApplicationItem appItem;
        LayoutRepeaterDataSource repeater;

        void Assign(CMSListContent currentItem, bool measureOnly)
        {
            var proxy = (ControlProxy)repeater.Sender;
            var ui = (DWRepeaterControl)repeater.ui;
            var template = (UICollectionViewCell)repeater.CollectionViewCell;
            var screenCell = repeater.ScreenCell;

            // One cell wrapper is created per data item, carrying the item, its wrapped source and
            // the repeater's binder context.
            var appItemCell = new ApplicationItemCell(value, appItem, currentItem, repeater.LayoutTemplate, currentItem.WrappedSource, repeater.BinderContext);

            // Each item gets its own scope whose sender is the item cell under the name "this", so
            // expressions inside the item template resolve against that item.
            var scope = new EventScope(proxy.MethodCallScope);
            scope.Sender = appItemCell;
            scope.ScopeVariableName = "this";

            appItemCell.ScopeRef = scope;

            repeater.BindScope(appItemCell, ui.Mode, template, screenCell);

            // The first child of the repeater is used as the prototype that every data item is
            // built from; a repeater with no children throws here.
            LayoutDefinition prototypeCell = (LayoutDefinition)repeater.Children[0];
            // ListViewOffset is 0 only for the first item after Execute resets it; that first item
            // hands the collection cell template to the screen cell. Assign sets the offset to 1
            // at its end, so later items skip this.
            if (repeater.ListViewOffset == 0)
            {
                screenCell.LayoutTemplate = template;
            }
            LayoutManager.Current.Build(prototypeCell.LayoutTemplate, appItemCell, appItemCell.ToUI);

            repeater.DataItems.Add(appItemCell);
            repeater.DataItemUiCell.Push(new ScreenCell(template, currentItem, value, repeater.ScreenCell));

            // From the second item on, the prototype's template is pointed back at the repeater's
            // own template, and each of those items pushes the same appItem onto ApplicationItems.
            // With three items, two pushes occur.
            if (repeater.ListViewOffset == 1)
            {
                prototypeCell.LayoutTemplate = (LayoutTemplate)repeater.LayoutTemplate;

                repeater.ApplicationItems.Push(appItem);
            }
            LayoutManager.RecalcLayoutSize((UIView)repeater.LayoutTemplate.Control);

            (repeater.ScreenCell as ScreenCell).LayoutTemplate = repeater.ContentView as IDWScreenCellControl;

            // The cast assumes the repeater's measure expression is always an
            // AvailableWidthExpression; any other type throws InvalidCastException. It is fed the
            // repeater's current frame width after the layout recalculation above.
            AvailableWidthExpression measureExp = (AvailableWidthExpression)repeater.MeasureExpression;
            measureExp.SetValue(this.repeater.LayoutTemplate.Control.Frame.Width);

            ui.AddChild((UIView)repeater.ContentView);
            repeater.ItemsChanged(repeater, null);
            // Set last, so the checks above still see 0 on the first item and 1 on every later
            // one.
            repeater.ListViewOffset = 1;
        }

        /// <summary>
        /// Clears every per-item collection and resets ListViewOffset to 0 before rebinding, so a
        /// re-run rebuilds the list from scratch instead of appending to the previous items. The
        /// lock only serialises calls on this same assignment instance.
        /// </summary>
        public override void Execute(object context)
        {
            lock (this)
            {
                repeater.ApplicationItems.Clear();
                repeater.DataItems.Clear();
                repeater.DataItemUiCell.Clear();
                repeater.ListViewOffset = 0;

                appItem = repeater.Binder.Execute<ApplicationItem>(context);
                for (int i = 0; i < appItem.Count; i++)
                {
                    Assign(appItem.GetItem(i, null), false);
                }
            }
        }

        /// <summary>
        /// Unlike Execute, this does not clear the item collections or reset ListViewOffset, so
        /// each measure pass appends to whatever the repeater already holds.
        /// </summary>
        public override void ExecuteForMeasureMode(object context)
        {
            lock (this)
            {
                appItem = repeater.Binder.Execute<ApplicationItem>(context);
                for (int i = 0; i < appItem.Count; i++)
                {
                    Assign(appItem.GetItem(i, null), true);
                }
            }
        }
    }

    internal class ControlScope : Scope
    {
        private LayoutTemplate layout;
        public override void DoUnwireEvents()
        {
        }
    }
}
