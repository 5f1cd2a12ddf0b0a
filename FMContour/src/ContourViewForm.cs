/*
 * Shows a ContourSet in a graphic view control (cvc) beside a PropertyGrid and keeps the two
 * selections in step. Picking a grid item sets Contours.Selection, and the contour set's
 * SelectionChanged expands and selects the matching grid item while a flag tells the grid handler
 * to ignore that programmatic change. Load restores form state from either an application settings
 * entry or a Dynamo property, and FormClosed writes it back; a parameter dictionary is kept in a
 * binary file alongside. Toolbar buttons come from the [ClassMenu] members through BuildClassMenu,
 * and the Tool property swaps the mouse ToolSet on the view. Static Show helpers wrap a segment,
 * poly or contour into a ContourSet and open a modal viewer whose settings persist to an XML file.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using System.Drawing;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using System.Media;
using FMGeometry;
using FMDynamo;
using FMApp;
using FMReflection;  // for GetDescriptionOrName
using FMXml;
using FMGraphicView;
using SolvoTo;
using FMLList;
using FMProperty;
using FMDxf;

namespace FMContour {
    /// <summary>
    /// The contour data itself is not held in a field: it lives in cvc.GraphicData and is reached
    /// through the Contours property, and after a load the grid's selected object is that same set.
    /// </summary>
    public class ContourViewForm : Form {
        /// <summary>
        /// Store used by the (settings, prop) constructor; Load reads it first, so when it is set
        /// the Dynamo store is not consulted.
        /// </summary>
        private System.Configuration.ApplicationSettingsBase Settings;
        /// <summary>
        /// Name of the entry in Settings or Dynamo that holds the serialized form state; with a
        /// null name, Load and FormClosed skip the settings step.
        /// </summary>
        private string Prop;
        /// <summary>
        /// Alternative store used by the (dynamo, prop) constructor; ShowContourSet passes a Dynamo
        /// with a single "Settings" string property.
        /// </summary>
        private Dynamo Dynamo;
        /// <summary>
        /// Top-level grid item, recomputed on every grid selection change and cleared when the
        /// selected object changes; SelectGridItemChain and GetDXFItemGridItem start their walks
        /// from it.
        /// </summary>
        private GridItem giRoot;
        /// <summary>
        /// When set before the form is shown, Shown displays this set instead of loading the
        /// current file.
        /// </summary>
        public ContourSet ContourSetStart { get; set; }

        // implement settings as property to get notification of changes
        private string _CurrentFileName;
        /// <summary>
        /// Record of the last successful command method and its arguments, filled by
        /// InvocationCallback and written or read as one BinaryFormatter blob by SaveLastOp and
        /// LoadLastOp; BinaryFormatter requires the Serializable mark.
        /// </summary>
        [Serializable]
        private struct Op {
            public MethodBase Method;
            public object[] Params;
        }
        /// <summary>
        /// Built in the constructor from this form; EditPreferences edits it in a separate property
        /// browser.
        /// </summary>
        [SerializableProperty]
        public Dynamo Preferences { get; protected set; }
        /// <summary>
        /// Created with capacity 10 and bound to the Recent menu item; Load takes its first entry
        /// as the current file, and successful loads and saves add entries.
        /// </summary>
        [SerializableProperty]
        public FileMRU fileMRU { get; protected set; }
        /// <summary>
        /// Setting the name also retitles the window with the file name stripped of its directory
        /// (for example "C:\data\a.cxf" gives "ContourTest - a.cxf") and re-evaluates the toolbar
        /// items; ReloadFile's menu attribute names FileLoaded, which depends on this value.
        /// </summary>
        public string CurrentFileName {
            get { return _CurrentFileName; } 
            set {
                _CurrentFileName = value;
                this.Text = "ContourTest - " + Path.GetFileName(_CurrentFileName);
                Commands.MemberMenuItem.EnableClassMenu(toolStrip1);
            }
        }
        /// <summary>
        /// Extra text for the last status message; it is replaced on every Message call, and
        /// clicking the status label shows it only when it is non-null.
        /// </summary>
        private string MsgDetails;
        /// <summary>
        /// Holds whatever LoadLastOp read or InvocationCallback last recorded.
        /// </summary>
        private Op LastOp;
        /// <summary>
        /// Non-null only while the preferences window is open; its FormClosed handler resets it so
        /// the next EditPreferences builds a new window.
        /// </summary>
        protected PropertyBrowser dlgPreferences = null;
        /// <summary>
        /// Backing value of PointsMode; the Contours selection filter is set whenever it changes.
        /// </summary>
        private bool _PointsMode;

        /// <summary>
        /// Replaced by LoadParameterDictionary during Load and written by SaveParameterDictionary
        /// on close; it starts empty, so a missing or unreadable file leaves an empty dictionary.
        /// </summary>
        private Dictionary<string, object[]> ParameterDictionary = new Dictionary<string, object[]>();
        /// <summary>
        /// Raised by SelectGridItemChain while it moves the grid selection in code; the grid's
        /// selection handler returns early while it is set, so that move is not turned back into a
        /// new contour selection.
        /// </summary>
        private Flag IgnorePropGridSelectionChange = new Flag();

        /// <summary>
        /// InitializeComponent must run first because the following lines use the controls it
        /// creates; the parameterless Load, Shown and FormClosed handlers carry [EventProxy] and
        /// are not wired in InitializeComponent, and ConnectProxies is called with this form as
        /// both arguments.
        /// </summary>
        public ContourViewForm() {
            InitializeComponent();
            this.propertyGrid1.ContextMenu = null;  // Mono's own grid menu would hide the ContextMenuStrip set below
            this.fileMRU = new FileMRU(10, recentToolStripMenuItem);
            fileMRU.MruClick += new EventHandler(fileMRU_MruClick);
            EventProxy.ConnectProxies(this, this);
            this.Preferences = new Dynamo(this);
        }

        /// <summary>
        /// Persists form state in an ApplicationSettingsBase entry named prop; FormClosed also
        /// calls Save on that store.
        /// </summary>
        public ContourViewForm(System.Configuration.ApplicationSettingsBase settings, string prop)
            : this() {
            Settings = settings;
            Prop = prop;
        }

        /// <summary>
        /// Persists form state in the named Dynamo property; FormClosed only sets the value, so the
        /// owner of the Dynamo must save it, as ShowContourSet does after the dialog returns.
        /// </summary>
        public ContourViewForm(Dynamo dynamo, string prop) : this() {
            Dynamo = dynamo;
            Prop = prop;
        }

        /// <summary>
        /// Repaints both panes after outside code changes the contour data.
        /// </summary>
        public void RefreshView() {
            this.propertyGrid1.Refresh();
            this.cvc.Invalidate();
        }

        /// <summary>
        /// The steps are ordered: a contour set exists before settings are applied, the toolbar is
        /// built before Tool is set, and the current file is picked here but loaded only in Shown.
        /// </summary>
        [EventProxy(null, null)]
        private void ContourViewForm_Load() {
            // The Contours setter replaces null with an empty ContourSet, so settings such as
            // DrawPlot that forward into the set have a target.
            this.Contours = null;  // before the settings, so that the saved Draw Plot has a contour set to go to
            // Settings wins when both stores are present; with neither, the form keeps its
            // defaults.
            if (Settings != null && Prop != null) {
                SettingsHelper.SettingsFromString(this, (string)Settings[Prop]);
            }
            else if (Dynamo != null && Prop != null) {
                SettingsHelper.SettingsFromString(this, (string)Dynamo[Prop].Value);
            }
            // Builds toolbar buttons from this form's members marked [ClassMenu("ToolBar")].
            this.toolStrip1.BuildClassMenu(this, null, null, "ToolBar", false, true);

            // Only records the name here; Shown does the actual load unless ContourSetStart is
            // set.
            if (fileMRU.FileNames != null && fileMRU.FileNames.Count > 0) {
                this.CurrentFileName = fileMRU.FileNames[0];
            }
            LoadParameterDictionary();
            // Set after the toolbar is built because the Tool setter writes Checked on
            // SelectToolMenuItem and the other tool button properties, which stay null until
            // something assigns them.
            this.Tool = ModalTools.Select;
        }

        /// <summary>
        /// ContourSetStart takes precedence over the current file; FitToWindow runs after the set
        /// is installed so the view fits the new data.
        /// </summary>
        [EventProxy(null, null)]
        private void ContourViewForm_Shown() {
            if (ContourSetStart != null) {
                this.Contours = ContourSetStart;
                this.cvc.FitToWindow();
                this.propertyGrid1.SelectedObject = Contours;
                return;
            }
            if (this.CurrentFileName != null) {
                LoadFile(this.CurrentFileName);
            }
        }

        /// <summary>
        /// A null result from SettingsToString writes nothing to either store; the parameter
        /// dictionary is saved either way.
        /// </summary>
        [EventProxy(null, null)]
        private void ContourViewForm_FormClosed() {
            string s = SettingsHelper.SettingsToString(this);
            if (s != null) {
                if (Settings != null && Prop != null) {
                    Settings[Prop] = s;
                    Settings.Save();
                }
                else if (Dynamo != null && Prop != null) {
                    Dynamo[Prop].Value = s;
                }
            }
            SaveParameterDictionary();
        }

        /// <summary>
        /// Any failure, including a missing file, is swallowed and leaves LastOp as it was.
        /// </summary>
        private void LoadLastOp() {
            try {
                using (FileStream fs = File.OpenRead(@"C:\LastOp.xml")) {
                    BinaryFormatter form = new BinaryFormatter();
                    this.LastOp = (Op)form.Deserialize(fs);
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Unlike the loader, exceptions from creating or writing the file propagate to the caller.
        /// </summary>
        private void SaveLastOp() {
            using (FileStream fs = File.Create(@"C:\LastOp.xml")) {
                BinaryFormatter form = new BinaryFormatter();
                form.Serialize(fs, LastOp);
            }
        }

        /// <summary>
        /// The getter yields null when the view holds something other than a ContourSet. The setter
        /// detaches this form's handlers from the old set, installs the new one, attaches the
        /// handlers to it and carries the old set's display modes across.
        /// </summary>
        private ContourSet Contours {
            get {
                return this.cvc.GraphicData as ContourSet;
            }
            set {
                ContourSet old = this.Contours;
                // At this point Contours still reads the old set, so the handlers are removed from
                // it before the view's data changes.
                if (Contours != null) {
                    Contours.SelectionChanged -= SelectionChanged;
                    Contours.ContourChanged -= ContourChanged;
                }
                // Null is replaced by an empty ContourSet rather than leaving the view without
                // data.
                if (value != null)
                    this.cvc.GraphicData = value;
                else
                    this.cvc.GraphicData = new ContourSet();
                if (Contours != null) {
                    Contours.SelectionChanged += SelectionChanged;
                    Contours.ContourChanged += ContourChanged;
                    // Copying DrawPlot, SelectionFilter and DrawHighlights from the old set keeps
                    // the user's display modes across loads; on the very first assignment old is
                    // null and the new set keeps its own values.
                    if (old != null) {
                        Contours.DrawPlot = old.DrawPlot;
                        Contours.SelectionFilter = old.SelectionFilter;
                        Contours.DrawHighlights = old.DrawHighlights;
                    }
                }
            }
        }

        /// <summary>
        /// The supplied binder controls which types the deserializer resolves; any failure is
        /// swallowed and keeps the current dictionary.
        /// </summary>
        private void LoadParameterDictionary() {
            try {
                using (FileStream fs = File.OpenRead(@"C:\ParameterDictionary.xml")) {
                    BinaryFormatter form = new BinaryFormatter { Binder = new ParameterDictionaryBinder() };
                    this.ParameterDictionary = (Dictionary<string, object[]>)form.Deserialize(fs);
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Exceptions propagate, so a write failure escapes from FormClosed.
        /// </summary>
        private void SaveParameterDictionary() {
            using (FileStream fs = File.Create(@"C:\ParameterDictionary.xml")) {
                BinaryFormatter form = new BinaryFormatter();
                form.Serialize(fs, ParameterDictionary);
            }
        }

        /// <summary>
        /// The MRU event arguments carry the chosen file name.
        /// </summary>
        private void fileMRU_MruClick(object sender, EventArgs e) {
            LoadFile(((FileMRU.MruClickEventArgs)e).name);
        }

        // ISelection sel is the ContourSelection path to the selected object
        // select i.e. highlight property grid GridItems for this path
        private void SelectGridItemChain(ContourSelection sel) {
            if (sel == null) {
                return;
            }
            // The flag stays raised for the whole walk because assigning SelectedGridItem raises
            // SelectedGridItemChanged, whose handler would otherwise rebuild the contour selection
            // from an intermediate item.
            using (IgnorePropGridSelectionChange.Interlock()) {
                // The loop below climbs from giRoot, or from the current grid selection when
                // giRoot was cleared, until Parent is null, so the walk always starts at the
                // grid's root.
                GridItem gi = giRoot;
                // Mono raises SelectedObjectsChanged after the first item is selected, which clears giRoot
                for (gi = gi ?? propertyGrid1.SelectedGridItem; gi != null && gi.Parent != null; gi = gi.Parent) ;
                // For each object on the selection path, from the top down, the children of gi are
                // scanned. An Equals match, or a StartPoint/EndPoint/Center child under a Seg2 for
                // the matching vertex kind, moves gi there and ends this object. A list child
                // (LList of Contour, Poly2 or Seg2) fitting the object moves gi into the list and
                // rescans one level lower. Example: for the path set, contour c, the c step first
                // enters the LList<Contour> item, then finds c among its children.
                foreach (object o in sel.DescendPathEnumerator()) {
                    while (true) {
                        // Each level is expanded before its children are scanned, so the final
                        // item is visible once selected.
                        if (gi.Expandable && !gi.Expanded) {
                            gi.Expanded = true;
                        }
                        bool descend = false;
                        foreach (GridItem gii in gi.GridItems) {
                            if (gii.Value != null) {
                                if (gii.Value.Equals(o)) {
                                    gi = gii;
                                    break;
                                }
                                if (o is Vertex && gi.Value is Seg2) {
                                    if (gii.Label == "StartPoint" && o is StartVertex ||
                                          gii.Label == "EndPoint" && o is EndVertex ||
                                            gii.Label == "Center" && o is CenterVertex) {
                                        gi = gii;
                                        break;
                                    }
                                }
                                if (o is Contour && gii.Value is LList<Contour>) {
                                    gi = gii;
                                    descend = true;
                                    break;
                                }
                                if (o is Poly2 && gii.Value is LList<Poly2>) {
                                    gi = gii;
                                    descend = true;
                                    break;
                                }
                                if (o is Seg2 && gii.Value is LList<Seg2>) {
                                    gi = gii;
                                    descend = true;
                                    break;
                                }
                            }
                        }
                        // No list was entered, so this path object is finished whether or not it
                        // matched; the next path object searches from the same gi, which means an
                        // unmatched object leaves gi at its last found level.
                        if (!descend) {
                            break;
                        }
                    }
                }
                // try to preserve focus on the ContourView if it was there
                for (GridItem git = this.propertyGrid1.SelectedGridItem; git != null; git = git.Parent) {
                    if (git == gi) {
                        return;            // nothing to do
                    }
                }
                // Assigning SelectedGridItem can move keyboard focus into the grid, so focus is
                // handed back to the view when it had it before.
                bool focused = cvc.Focused;
                this.propertyGrid1.SelectedGridItem = gi;
                if (focused) {
                    cvc.Focus();
                }
            }
        }

        /// <summary>
        /// A new selected object invalidates the cached root; SelectGridItemChain then falls back
        /// to SelectedGridItem until the next item change refreshes giRoot.
        /// </summary>
        private void propertyGrid1_SelectedObjectsChanged(object sender, EventArgs e) {
            this.giRoot = null;
        }

        /// <summary>
        /// giRoot is refreshed before the ignore check so even programmatic selections keep it
        /// current.
        /// </summary>
        private void propertyGrid1_SelectedGridItemChanged(object sender, SelectedGridItemChangedEventArgs e) {
            this.giRoot = e.NewSelection;
            while (giRoot.Parent != null)
                giRoot = giRoot.Parent;
            if (IgnorePropGridSelectionChange)
                return;
            // set the contour selection based upon the property grid
            ISelection sel = null;
            GridItem gi = e.NewSelection;
            // for some properties, select the property grid's parent item (i.e. a Seg2 instead of the start point.)
            // those with Value that are Seg2, Poly2, or Contour are checked in the while predicate; other types in the following if statement
            while ((gi.Value is ContourSet || gi.Value is Contour || gi.Value is Poly2 || gi.Value is Seg2) == false &&
                    !((gi.Label == "StartPoint" || gi.Label == "EndPoint" || gi.Label == "Center") &&
                     (gi.Parent.Value is Seg2))) {

                gi = gi.Parent;
            }
            // Endpoint items become vertex selections only when the filter is Vertices (PointsMode
            // on); with any other filter the owning segment is selected instead.
            if (gi.Label == "StartPoint" || gi.Label == "EndPoint" || gi.Label == "Center") {
                if (Contours.SelectionFilter == ContourSet.SelectionFilters.Vertices) {
                    switch (gi.Label) {
                        case "StartPoint":
                            sel = new ContourSelection(((Seg2)gi.Parent.Value).StartVertex);
                            break;
                        case "EndPoint":
                            sel = new ContourSelection(((Seg2)gi.Parent.Value).EndVertex);
                            break;
                        case "Center":
                            sel = new ContourSelection(((Seg2)gi.Parent.Value).CenterVertex);
                            break;
                    }
                }
                else {
                    gi = gi.Parent;
                }
            }
            // Every case not turned into a vertex selects the climbed-to item's value itself.
            if (sel == null) {
                sel = new ContourSelection(gi.Value);
            }
            // don't select the block component if some other component in the selection patch 
            // is in Blocks
            bool blockExists = false;
            // If any contour on the selection path is one of the set's Blocks, the contour
            // selection is not changed at all.
            if (Contours.Blocks != null) {
                foreach (object o in (sel as ContourSelection).DescendPathEnumerator()) {
                    if (o is Contour && Contours.Blocks.Contains(o as Contour)) {
                        blockExists = true;
                        break;
                    }
                }
            }
            if (!blockExists) {
                // The assignment is skipped when the current selection already contains the item,
                // so a wider selection that includes it is kept.
                if (Contours.Selection == null || !Contours.Selection.Contains(sel)) {
                    // Note don't do the DescendToLeaf; typically this item will be an intermediate
                    // structure like a contour (closed poly) or poly (contiguous seg holyline) that 
                    // will be highlighted in the contour view and it is god to have that visual feedback
                    // of its points and connectivity
                    Contours.Selection = sel;
                }
            }

            // An item without a value leaves the previous context menu in place.
            if (e.NewSelection.Value == null) {
                return;
            }
            // A new grid context menu is built on every selection: walking up from the selected
            // item, the nearest Seg2, Poly2 or Contour adds "Find DXFItem", or the nearest DXFItem
            // adds "Find graphic element"; then BuildClassMenu adds commands for that ancestor's
            // value, or for the grid's selected object when the walk found none, with
            // InvocationCallback reporting each result.
            ContextMenuStrip cmsp = new ContextMenuStrip();
            gi = this.propertyGrid1.SelectedGridItem;
            while (gi != null) {
                if (gi.Value is Seg2 || gi.Value is Poly2 || gi.Value is Contour) {
                    ToolStripButton tsb = new ToolStripButton("Find DXFItem");
                    tsb.Click += new EventHandler(FindDXFItem_Click);
                    cmsp.Items.Add(tsb);
                    break;
                }
                if (gi.Value is DXFItem) {
                    ToolStripButton tsb = new ToolStripButton("Find graphic element");
                    tsb.Click += new EventHandler(FindGraphicElementItem_Click);
                    cmsp.Items.Add(tsb);
                    break;
                }
                gi = gi.Parent;
            }
            cmsp.BuildClassMenu(gi == null ? this.propertyGrid1.SelectedObject : gi.Value, InvocationCallback, null, null, true, true);
            // The previous menu is disposed before it is replaced; a menu with no items is not
            // installed, so the grid is left without one.
            this.propertyGrid1.ContextMenuStrip?.Dispose();
            this.propertyGrid1.ContextMenuStrip = cmsp.Items.Count == 0 ? null : cmsp;
        }

        /// <summary>
        /// Walks up to the nearest DXFItem with a non-null Tag and selects that tag in the contour
        /// set; a DXFItem with a null Tag is passed over and the walk continues upward.
        /// </summary>
        private void FindGraphicElementItem_Click(object sender, EventArgs e) {
            GridItem gi = this.propertyGrid1.SelectedGridItem;
            while (gi != null) {
                if (gi.Value is DXFItem) {
                    object tag = (gi.Value as DXFItem).Tag;
                    if (tag != null) {
                        Contours.Selection = new ContourSelection(tag);
                        return;
                    }
                }
                gi = gi.Parent;
            }
        }

        private void FindDXFItem_Click(object sender, EventArgs e) {
            GridItem gi = this.propertyGrid1.SelectedGridItem;
            while (gi != null) {
                if (gi.Value is Seg2 || gi.Value is Poly2 || gi.Value is Contour) {
                    // dynamic lets one expression read Tag from a Seg2, Poly2 or Contour, with the
                    // member resolved at run time; a Tag that is not a DXFItem yields null and the
                    // walk continues.
                    DXFItem item = ((dynamic)gi.Value).Tag as DXFItem;
                    if (item != null) {
                        // GetDXFItemGridItem expands the grid down to the item, and Select makes
                        // it the grid's selection.
                        GetDXFItemGridItem(item).Select();
                        return;
                    }
                }
                gi = gi.Parent;
            }
        }

        /// <summary>
        /// Compares by reference, not Equals, so only the very same object matches; returns null
        /// when none does.
        /// </summary>
        private GridItem FindGridItemByValue(GridItemCollection c, object value) {
            foreach (GridItem gi in c) {
                if (gi.Value == value) {
                    return gi;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first child with the exact label, or null.
        /// </summary>
        private GridItem FindGridItemByLabel(GridItemCollection c, string lbl) {
            foreach (GridItem gi in c) {
                if (gi.Label == lbl) {
                    return gi;
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the first child whose property carries a DXFCodeAttribute with Code -1;
        /// GetDXFItemGridItem treats that child as the list holding an item's child DXFItems.
        /// </summary>
        private GridItem FindGridItemDXFItemList(GridItemCollection c) {
            foreach (GridItem gi in c) {
                DXFCodeAttribute dca = (DXFCodeAttribute)gi.PropertyDescriptor.Attributes[typeof(DXFCodeAttribute)];
                if (dca != null && dca.Code == -1) {
                    return gi;
                }
            }
            return null;
        }

        // for the DXFItem item, find the GridItem that represents it in the propertyGrid1
        // use recursion to work backwards from the top of the DXF tree to this item
        // expand grid item hierarchy as necessary along the way
        private GridItem GetDXFItemGridItem(DXFItem item) {
            // Base case: an item with no parent is looked up under the root's "dxf" child.
            // Otherwise the parent's grid item is found recursively, then expanded, then its Code
            // -1 list child is found and expanded, and the item is matched by reference there.
            // Example: an item two levels below a top item recurses twice before unwinding.
            if (item.Parent == null) {
                GridItem gin = FindGridItemByLabel(this.giRoot.GridItems, "dxf");
                if (gin.Expanded == false) {
                    gin.Expanded = true;
                }
                gin = FindGridItemByValue(gin.GridItems, item);
                return gin;
            }
            GridItem gip = GetDXFItemGridItem(item.Parent);
            if (gip.Expanded == false) {
                gip.Expanded = true;
            }
            gip = FindGridItemDXFItemList(gip.GridItems);
            if (gip.Expanded == false) {
                gip.Expanded = true;
            }
            gip = FindGridItemByValue(gip.GridItems, item);
            return gip;
        }

        /// <summary>
        /// On failure it reports the inner exception's message when there is one, since reflection
        /// wraps errors thrown by the invoked method, and records nothing. On success it records
        /// the method and arguments in LastOp and then decides where the return value is shown.
        /// </summary>
        private void InvocationCallback(FMApp.Commands.MethodAccessor inv) {
            if (inv.Exc != null) {
                string msg = inv.Exc.InnerException == null ? inv.Exc.Message : inv.Exc.InnerException.Message;
                MessageDetails("Invoke Error: " + inv.Method.GetDescriptionOrName(), msg);
                return;
            }

            this.LastOp.Method = inv.Method;
            this.LastOp.Params = inv.Params;
            if (inv.ReturnValue != null && 
                    (inv.ReturnValue is Seg2 || inv.ReturnValue is Poly2 || inv.ReturnValue is Contour || inv.ReturnValue is ContourSet)) {
                object obj = inv.ReturnValue;
                // A returned element not in this set, or a different ContourSet, opens in a
                // separate modal viewer through Show; a result that belongs here becomes the
                // current selection after the grid refresh.
                if (!Contours.Contains(obj) ||   // if the object is not in the ContourSet or it is another ContourSet
                    (obj is ContourSet && obj != Contours)) {
                    // open a new ContourViewForm
                    Show(obj);
                    return;
                }
                this.propertyGrid1.Refresh();
                Contours.Selection = new ContourSelection(inv.ReturnValue);
            }
            else {
                this.propertyGrid1.Refresh();
            }
            this.cvc.Invalidate();

        }

        /// <summary>
        /// Mirrors a selection made in the view into the property grid.
        /// </summary>
        private void SelectionChanged(object sender, EventArgs e) {
            SelectGridItemChain(this.Contours.Selection as ContourSelection);
        }

        /// <summary>
        /// Keeps grid values current when the geometry changes.
        /// </summary>
        private void ContourChanged(object sender, EventArgs e) {
            this.propertyGrid1.Refresh();
        }

        /// <summary>
        /// Shows the cursor position reported by the view in the status bar, in parentheses.
        /// </summary>
        private void cvc_CursorPosition(object sender, EventArgs e) {
            this.toolStripStatusLabelCursorPosition.Text = "(" + ((GraphicViewControl.CursorPositionEventArgs)e).position.ToString() + ")";
        }

        /// <summary>
        /// Each dropped file is loaded in turn, so the last file dropped is the one left displayed
        /// and current.
        /// </summary>
        private void cvc_DragDrop(object sender, DragEventArgs e) {
            string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
            foreach (string fileName in files) {
                LoadFile(fileName);
            }
        }

        /// <summary>
        /// Only file drops are accepted, and they are offered as a copy.
        /// </summary>
        private void cvc_DragOver(object sender, DragEventArgs e) {
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                e.Effect = DragDropEffects.Copy;
            }
            else {
                e.Effect = DragDropEffects.None;
            }
        }
        /// <summary>
        /// Edits made in the grid are redrawn in the view right away.
        /// </summary>
        private void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e) {
            this.cvc.Invalidate();
        }

        /// <summary>
        /// statusStrip1.Update paints the label immediately, so the text shows during long
        /// synchronous work such as LoadFile; a null details value clears the previous one.
        /// </summary>
        protected void Message(string msg, bool beep = false, string details = null, Image img = null) {
            this.toolStripStatusLabelMsg.Text = msg;
            this.toolStripStatusLabelMsg.Image = img;
            statusStrip1.Update();
            MsgDetails = details;
            if (beep) {
                SystemSounds.Exclamation.Play();
            }
        }

        /// <summary>
        /// Used for errors: it beeps, shows the information icon, and keeps the details for the
        /// status label click.
        /// </summary>
        protected void MessageDetails(string msg, string details) {
            Message(msg, true, details, SystemIcons.Information.ToBitmap());
        }

        private void toolStripStatusLabelMsg_Click(object sender, EventArgs e) {
            if (this.MsgDetails != null) {
                MessageBox.Show(MsgDetails, "Message Details", MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// The dialog is shown when no name is given (Save As, or nothing loaded yet) or when the
        /// name ends in .dxf in any letter case, prefilled with that name. Example: "a.dxf" opens
        /// the prefilled dialog, while "a.cxf" is saved directly. Cancelling returns without
        /// saving, and a save error is reported without changing CurrentFileName.
        /// </summary>
        private void SaveFile(string fileName) {
            if (fileName == null || string.Compare(Path.GetExtension(fileName), ".DXF", true) == 0) {
                if (fileName != null) {
                    this.saveFileDialog.FileName = fileName;
                }
                if (this.saveFileDialog.ShowDialog() != DialogResult.OK) {
                    return;
                }
                fileName = saveFileDialog.FileName;
            }
            try {
                this.Contours.SaveFile(fileName);
                this.CurrentFileName = fileName;
                this.fileMRU.AddEntry(this.CurrentFileName);
            }
            catch (Exception e) {
                MessageDetails("Error saving file: " + fileName, e.Message);
            }
        }
        /// <summary>
        /// On success the new set is installed, fitted, given to the grid, and recorded as current
        /// and in the MRU list. On failure the view is reset to an empty set and an error is
        /// reported, while CurrentFileName and the MRU list stay unchanged.
        /// </summary>
        private void LoadFile(string fileName) {
            try {
                ContourSet contours;
                using (new HourGlass()) {   // HourGlass is IDisposable; when instance is freed changes back to default cursor
                    this.Message("Loading " + fileName + "...");
                    contours = ContourSet.LoadFile(fileName, 0.001);
                }
                // Load errors are collapsed and reported, but the partly loaded set is still
                // displayed.
                if (contours.LoadErrors != null && contours.LoadErrors.Count > 0) {
                    string msg = ProcessDxfLoadErrors(contours.LoadErrors);
                    this.MessageDetails("Errors loading file", msg);
                }
                else {
                    this.Message("Ready");
                }
                // The set is installed before FitToWindow and the grid assignment because both
                // work from the new data.
                this.Contours = contours;  // sets the graphic
                this.cvc.FitToWindow();
                this.propertyGrid1.SelectedObject = contours;
                // Update paints the new data before the title and MRU list change.
                this.Update();
                this.CurrentFileName = fileName;
                this.fileMRU.AddEntry(this.CurrentFileName);
            }
            catch (Exception e) {
                this.Contours = null;  // sets the graphic
                MessageDetails("Error loading file: " + fileName, e.Message);
            }
        }
        /// <summary>
        /// Drops any message whose text after the first colon and the following character matches
        /// one already kept, keeping the first occurrence with its prefix. Example: "3: bad layer"
        /// then "7: bad layer" keeps only "3: bad layer". A message without a colon is compared
        /// from its second character. The kept lines are joined with CRLF.
        /// </summary>
        private static string ProcessDxfLoadErrors(List<string> ErrorMessages) {
            List<string> Filtered = new List<string>();
            bool found;
            string d;
            foreach (string s in ErrorMessages) {
                found = false;
                d = s.Substring(s.IndexOf(":") + 2);  // remove the index prefix
                foreach (string t in Filtered) {
                    string u = t.Substring(t.IndexOf(":") + 2);  // remove the index prefix
                    if (d == u) {
                        found = true;
                        break;
                    }
                }
                if (found == false) {
                    Filtered.Add(s);
                }
            }
            return String.Join("\r\n", Filtered.ToArray());
        }

        /// <summary>
        /// Hidden from property grids; EditPreferences passes this property's name to the
        /// PropertyBrowser it creates.
        /// </summary>
        [DynPropertyName("Preferences")]
        [Browsable(false)]
        public string PreferencesForm { get; set; }

        /// <summary>
        /// Keeps at most one modeless preferences window owned by this form; a second call brings
        /// the open one to the front.
        /// </summary>
        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.EditPreferences.png",
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DisplayName("Edit Preferences")]
        public void EditPreferences() {
            if (dlgPreferences == null) {
                dlgPreferences = new PropertyBrowser(Preferences, "PreferencesForm");
                dlgPreferences.Text = "Edit Preferences";
                dlgPreferences.propertyGrid.SelectedObject = this.Preferences;
                dlgPreferences.propertyGrid.PropertySort = PropertySort.Alphabetical;
                dlgPreferences.propertyGrid.ToolbarVisible = false;
                dlgPreferences.MinimizeBox = false;
                dlgPreferences.MaximizeBox = false;
                dlgPreferences.FormClosed += dlgPreferences_FormClosed;
                dlgPreferences.Show(this);
            }
            else {
                dlgPreferences.Activate();
            }
        }

        private void dlgPreferences_FormClosed(object sender, FormClosedEventArgs e) {
            dlgPreferences = null;
        }

        /// <summary>
        /// A cancelled dialog leaves everything unchanged.
        /// </summary>
        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Open.png",
                    0, Keys.O | Keys.Control, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [Description("Open a contour file")]
        [DisplayName("Open File")]
        public void OpenFile() {
            if (this.openFileDialog.ShowDialog() == DialogResult.OK) {
                LoadFile(openFileDialog.FileName);
            }
        }

        /// <summary>
        /// With no current file, the null name makes SaveFile ask for one.
        /// </summary>
        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Save.png",
                    0, Keys.S | Keys.Control, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DisplayName("Save File")]
        [Description("Save changes to the current contour file")]
        public void SaveFile() {
            SaveFile(CurrentFileName);
        }

        /// <summary>
        /// Always asks for a name because it passes null.
        /// </summary>
        [Description("Save the current contour file with a different name")]
        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.SaveAs.png",
             0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DisplayName("Save As")]
        public void FileSaveAs() {
            SaveFile(null);
        }

        /// <summary>
        /// Tool is reassigned to its own value so the current ToolSet, and DrawHighlights for the
        /// selection tools, are applied again after the reload.
        /// </summary>
        [ClassMenu("ToolBar", false, "FileLoaded", null, "FMApp.Images.Refresh.png",
                     0, Keys.R | Keys.Control, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DisplayName("Reload File")]
        [Description("Reload the current contour file")]
        public void ReloadFile() {
            LoadFile(CurrentFileName);
            Tool = _Tool;
        }

        /// <summary>
        /// True once any non-empty file name is current, even if its last load failed.
        /// </summary>
        public bool FileLoaded { get { return !String.IsNullOrEmpty(this.CurrentFileName); } }

        /// <summary>
        /// Selects the parent of the current item and collapses it. When that parent is the root,
        /// the root's first child is selected instead; a parent with a null value stops the move.
        /// </summary>
        [Description("Go up one level in the property grid")]
        [DisplayName("Ascend")]
        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Up.png",
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        public void Ascend() {
            GridItem gi = this.propertyGrid1.SelectedGridItem;
            if (gi == null)
                return;
            if (gi.Parent == null)
                return;
            gi = gi.Parent;
            if (gi.Value == null)
                return;
            if (gi.Parent == null) {
                gi = gi.GridItems[0];
            }
            this.propertyGrid1.SelectedGridItem = gi;
            if (gi.Expandable && gi.Expanded) {
                gi.Expanded = false;
            }
        }

        // select the item below in the Contour browser tree
        [Description("Go down one level in the property grid")]
        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Down.png",
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DisplayName("Descend")]
        public void Descend() {
            // A non-expandable item moves to the next expandable sibling after it, and nothing
            // changes if none follows. An expandable item is expanded, and its first expandable
            // child is selected.
            GridItem gi = this.propertyGrid1.SelectedGridItem;
            if (gi == null)
                return;
            if (!IsExpandableObject(gi)) {  // not an expandable object: descend to the next in the contour set tree
                if (gi.Parent == null)
                    return;
                bool found = false;
                foreach (GridItem git2 in gi.Parent.GridItems) {
                    if (found) {
                        if (!IsExpandableObject(git2))
                            continue;
                        gi = git2;
                        break;
                    }
                    found = gi == git2;
                }
                if (found) {
                    this.propertyGrid1.SelectedGridItem = gi;
                }
                return;
            }
            // descend to the set's first child
            if (gi.GridItems == null || gi.GridItems.Count == 0)
                return;
            foreach (GridItem gi2 in gi.GridItems) {
                if (IsExpandableObject(gi2)) {
                    if (gi.Expandable && !gi.Expanded) {
                        gi.Expanded = true;
                    }
                    this.propertyGrid1.SelectedGridItem = gi2;
                    return;
                }
            }
        }

        /// <summary>
        /// Repeats Ascend until the selected item's value is the LList&lt;Contour&gt;, the top of
        /// the contour tree.
        /// </summary>
        public void AscendTop() {
            while (!(this.propertyGrid1.SelectedGridItem.Value is LList<Contour>)) {
                Ascend();
            }
        }

        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.ZoomToFit.png",
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DisplayName("Zoom to Fit")]
        [Description("Fit contour to window size")]
        public void FitWindow() {
            this.cvc.FitToWindow();
        }
        /// <summary>
        /// True when the item's converter is ExpandableObjectConverter or a subclass; Descend
        /// treats such items as nodes of the contour tree.
        /// </summary>
        private static bool IsExpandableObject(GridItem gi) {
            Type t = gi.PropertyDescriptor.Converter.GetType();
            Type t2 = typeof(ExpandableObjectConverter);
            return t.IsSubclassOf(t2) || t == t2;
        }
        enum ModalTools { Select, MarqueeSelect, Pan, Zoom }
        /// <summary>
        /// Starts at Select, the first enum value, until Load assigns Tool.
        /// </summary>
        ModalTools _Tool;
        /// <summary>
        /// Any write picks Select, whatever the value, so the button behaves as one choice among
        /// the tool buttons.
        /// </summary>
        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Select.png",
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [Description("Choose element selection tool")]
        [DisplayName("Select")]
        public bool SelectTool {
            get { return this.Tool == ModalTools.Select; }
            set { this.Tool = ModalTools.Select; }
        }

        /// <summary>
        /// The Tool setter writes Checked on this button, and likewise on the three other tool
        /// button properties.
        /// </summary>
        public ToolStripButton SelectToolMenuItem { get; set; }

        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Marquee.png",
                     0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [Description("Choose marquee selection tool")]
        [DisplayName("Marquee")]
        public bool MarqueeTool {
            get { return this.Tool == ModalTools.MarqueeSelect; }
            // Turning the tool off falls back to Select rather than leaving no tool.
            set { this.Tool = value ? ModalTools.MarqueeSelect : ModalTools.Select; }
        }

        public ToolStripButton MarqueeToolMenuItem { get; set; }

        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Translate.png",
                       0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [Description("Choose panning tool")]
        [DisplayName("Pan")]
        public bool PanTool {
            get { return this.Tool == ModalTools.Pan; }
            set { this.Tool = value ? ModalTools.Pan : ModalTools.Select; }
        }

        public ToolStripButton PanToolMenuItem { get; set; }

        [ClassMenu("ToolBar", false, null, null, "FMApp.Images.Zoom.png",
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DisplayName("Zoom")]
        [Description("Choose sizing tool")]
        public bool ZoomTool {
            get { return this.Tool == ModalTools.Zoom; }
            set { this.Tool = value ? ModalTools.Zoom : ModalTools.Select; }
        }

        public ToolStripButton ZoomToolMenuItem { get; set; }

        /// <summary>
        /// Switches the set's selection filter between Vertices and Vectors; with Vertices, picking
        /// a segment's StartPoint, EndPoint or Center in the grid selects the vertex instead of the
        /// segment.
        /// </summary>
        [DisplayName("Points")]
        [Description("Use point edit mode")]
        [ClassMenu("ToolBar", false, null, null, "FMContour.Images.Points.png",
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        public bool PointsMode {
            get { return _PointsMode; }
            set {
                _PointsMode = value;
                Contours.SelectionFilter = _PointsMode ? ContourSet.SelectionFilters.Vertices : ContourSet.SelectionFilters.Vectors;
                cvc.Invalidate();
            }
        }

        /// <summary>
        /// Sets the Checked state of all four tool buttons so only the active one is checked, then
        /// installs that mode's ToolSet on the view. Each ToolSet is built on first use and reused
        /// afterwards. Within a set the maps differ by modifier: Shift, Control or none. Only
        /// Select and Marquee set DrawHighlights to Leaf; Pan and Zoom leave it as it was.
        /// </summary>
        private ModalTools Tool {
            get { return this._Tool; }
            set {
                _Tool = value;
                this.SelectToolMenuItem.Checked = _Tool == ModalTools.Select;
                this.MarqueeToolMenuItem.Checked = _Tool == ModalTools.MarqueeSelect;
                this.PanToolMenuItem.Checked = _Tool == ModalTools.Pan;
                this.ZoomToolMenuItem.Checked = _Tool == ModalTools.Zoom;
                switch (_Tool) {
                    case ModalTools.Select:
                        if (this.selectTool == null) {
                            this.selectTool = new ToolSet() {
                                new ToolMap(new ToolSelectAdd(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.Shift, Keys.Shift),
                                new ToolMap(new ToolSelectRemove(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.Control, Keys.Control),
                                new ToolMap(new ToolSelect(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.None, Keys.None)
                            };
                        }
                        this.cvc.ToolSet = this.selectTool;
                        Contours.DrawHighlights = ContourSet.Highlights.Leaf;
                        break;
                    case ModalTools.MarqueeSelect:
                        if (this.marqueeTool == null) {
                            this.marqueeTool = new ToolSet() {
                                new ToolMap(new ToolMarqueeSelectAdd(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.Shift, Keys.Shift),
                                new ToolMap(new ToolMarqueeSelectRemove(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.Control, Keys.Control),
                                new ToolMap(new ToolMarqueeSelect(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.None, Keys.None)
                            };
                        }
                        this.cvc.ToolSet = this.marqueeTool;
                        Contours.DrawHighlights = ContourSet.Highlights.Leaf;
                        break;
                    case ModalTools.Pan:
                        if (this.panTool == null) {
                            this.panTool = new ToolSet() {
                                new ToolMap(new ToolZoom(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.Shift, Keys.Shift),
                                new ToolMap(new ToolPan(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.None, Keys.None)
                            };
                        }
                        this.cvc.ToolSet = this.panTool;
                        break;
                    case ModalTools.Zoom:
                        if (this.zoomTool == null) {
                            this.zoomTool = new ToolSet() {
                                new ToolMap(new ToolPan(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.Shift, Keys.Shift),
                                new ToolMap(new ToolMarqueeZoom(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.Control, Keys.Control),
                                new ToolMap(new ToolZoom(), MouseButtons.Left | MouseButtons.Right, MouseButtons.Left, Keys.None, Keys.None)
                            };
                        }
                        this.cvc.ToolSet = this.zoomTool;
                        break;
                }
            }
        }
        /// <summary>
        /// ToolSets are cached per mode so switching back reuses the same tool objects.
        /// </summary>
        ToolSet selectTool;
        ToolSet marqueeTool;
        ToolSet panTool;
        ToolSet zoomTool;

        /// <summary>
        /// Delete removes the selection only while the view has no mouse capture, so a drag in
        /// progress is not disturbed.
        /// </summary>
        private void cvc_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Delete && !cvc.Capture) {
                Contours.DeleteSelection();
            }
        }

        /// <summary>
        /// Forwards to the current ContourSet and reads false when there is none.
        /// </summary>
        [DisplayName("Draw Plot")]
        [Description("Draw Plot mode to draw contour elements")]
        [DynPropertyName("DrawPlot")]
        [ClassMenu("ToolBar", false, null, null, null,
                    0, Keys.None, ToolStripItemDisplayStyle.ImageAndText, TextImageRelation.Overlay, false)]
        [DefaultValue(false)]
        public bool DrawPlot {
            get { return Contours == null ? false : Contours.DrawPlot; }
            set {
                if (Contours != null) {
                    Contours.DrawPlot = value;
                }
            }
        }

        /// <summary>
        /// Marks Ctrl+M/P/Z/F key-ups as handled, matching KeyDown, which performs the actions;
        /// with KeyPreview set, the form sees these keys before the focused control.
        /// </summary>
        private void ContourViewForm_KeyUp(object sender, KeyEventArgs e) {// this handler is added in the Windows-form designer
            if (cvc.Capture) {// no key events are accepted until the current capture is complete
                return;
            }
            switch (e.KeyCode) {
                case Keys.M:
                case Keys.P:
                case Keys.Z:
                case Keys.F:
                    if ((Control.ModifierKeys & Keys.Control) != 0) {
                        e.Handled = true;
                    }
                    break;
                case Keys.Escape:
                    break;
            }
        }

        /// <summary>
        /// Ctrl+M selects Marquee, Ctrl+P Pan, Ctrl+Z Zoom, Ctrl+F fits the view, and Escape
        /// returns to Select; the key is then marked handled so the focused control does not act on
        /// it too.
        /// </summary>
        private void ContourViewForm_KeyDown(object sender, KeyEventArgs e) {// this handler is added in the Windows-form designer
            if (cvc.Capture) {// no key events are accepted until the current capture is complete
                return;
            }
            switch (e.KeyCode) {
                case Keys.M:
                case Keys.P:
                case Keys.Z:
                case Keys.F:
                    if ((Control.ModifierKeys & Keys.Control) != 0) {
                        switch (e.KeyCode) {
                            case Keys.M:
                                Tool = ModalTools.MarqueeSelect;
                                break;
                            case Keys.P:
                                Tool = ModalTools.Pan;
                                break;
                            case Keys.Z:
                                Tool = ModalTools.Zoom;
                                break;
                            case Keys.F:
                                cvc.FitToWindow(); 
                                break;
                        }
                        e.Handled = true;
                    }
                    break;
                case Keys.Escape:
                    Tool = ModalTools.Select;
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Swallows the character events that belong to the shortcuts handled in KeyDown, and the
        /// Escape character.
        /// </summary>
        private void ContourViewForm_KeyPress(object sender, KeyPressEventArgs e) {// this handler is added in the Windows-form designer
            if (cvc.Capture) {// no key events are accepted until the current capture is complete
                return;
            }
            switch (e.KeyChar) {
                case 'm':
                case 'p':
                case 'z':
                case 'f':
                    if ((Control.ModifierKeys & Keys.Control) != 0) {
                        e.Handled = true;
                    }
                    break;
                case (char)Keys.Escape:
                    e.Handled = true;
                    break;
            }
        }
        private void optionsToolStripMenuItem_Click(object sender, EventArgs e) {

        }
        /// <summary>
        /// Builds a Dynamo with one string property "Settings" and fills it from the XML file when
        /// that exists, with XmlResolver null so no external resources are resolved. It then runs
        /// the viewer modally, and once FormClosed has written the form state into the Dynamo,
        /// saves it back under a "ContourViewForm" root element. Dispose is called explicitly
        /// because ShowDialog does not dispose the form.
        /// </summary>
        public static void ShowContourSet(ContourSet cs, string text = null) {
            Dynamo d = new Dynamo();
            d.Add(new DynProperty(d, typeof(string), "Settings"));
            string SettingsPath = @"C:\ContourViewFormSettings.xml";
            if (File.Exists(SettingsPath)) {
                XmlDocument settingsRead = new XmlDocument();
                settingsRead.XmlResolver = null;
                settingsRead.Load(SettingsPath);
                d.LoadXml(settingsRead.DocumentElement, "Settings");
            }
            ContourViewForm cvf = new ContourViewForm(d, "Settings");
            if (text != null) {
                cvf.Text = text;
            }
            cvf.ContourSetStart = cs;
            cvf.ShowDialog();
            cvf.Dispose();
            XmlDocument settingsWrite = new XmlDocument();
            XmlElement me = settingsWrite.CreateElement("ContourViewForm");
            d.SaveXml(settingsWrite.AppendChild(me), "Settings");
            settingsWrite.Save(SettingsPath);
        }
        /// <summary>
        /// Shows contour.Clone() rather than the contour itself, inside a new one-contour set.
        /// </summary>
        public static void ShowContour(Contour contour, string text = null) {
            ContourSet cs = new ContourSet();
            cs.AddLast(contour.Clone());
            ShowContourSet(cs, text);
        }
        /// <summary>
        /// Wraps poly.Clone() in a new contour inside a new set before showing it.
        /// </summary>
        public static void ShowPoly(Poly2 poly, string text = null) {
            ContourSet cs = new ContourSet();
            Contour c = new Contour();
            cs.AddLast(c);
            c.AddLast(poly.Clone());
            ShowContourSet(cs, text);
        }
        // the object type can be a Seg2, a Poly2, a Contour, or a ContourSet
        //        it will always be displayed as a top level ContourSet i.e. a LList of Contours

        public static void Show(object o) {
            // Each step wraps the value one level up, so a Seg2 becomes a one-segment Poly2, then
            // a one-poly Contour, then a one-contour ContourSet. Closeness is taken from the
            // single child at each step, and the result opens in a modal viewer. Any other type
            // throws.
            if (o is Seg2) {
                Poly2 op = new Poly2();
                op.AddFirst(o as Seg2);
                o = op;
            }
            if (o is Poly2) {
                Contour oc = new Contour();
                oc.AddLast(o as Poly2);
                oc.Closeness = oc.First.Closeness;
                o = oc;
            }
            if (o is Contour) {
                ContourSet ocs = new ContourSet();
                ocs.AddLast(o as Contour);
                ocs.Closeness = ocs.First.Closeness;
                o = ocs;
            }
            if (o is ContourSet) {
                ContourViewForm.ShowContourSet(o as ContourSet);
                return;
            }
            throw new Exception("unsupported Contour object for Show");
        }

        /// <summary>
        /// Disposes the designer container and the components it holds.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the grid on the left, the view filling the right, a toolbar on top and
        /// a status strip at the bottom. The form has KeyPreview on, which the key handlers rely
        /// on, and file drops are allowed on the view.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ContourViewForm));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripDropDownButtonFile = new System.Windows.Forms.ToolStripDropDownButton();
            this.recentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabelMsg = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabelCursorPosition = new System.Windows.Forms.ToolStripStatusLabel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.cvc = new FMGraphicView.GraphicViewControl();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.oneToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.twoToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripDropDownButtonFile});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(901, 25);
            this.toolStrip1.TabIndex = 5;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStripDropDownButtonFile
            // 
            this.toolStripDropDownButtonFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.toolStripDropDownButtonFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.recentToolStripMenuItem});
            this.toolStripDropDownButtonFile.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButtonFile.Name = "toolStripDropDownButtonFile";
            this.toolStripDropDownButtonFile.Size = new System.Drawing.Size(38, 22);
            this.toolStripDropDownButtonFile.Text = "File";
            // 
            // recentToolStripMenuItem
            // 
            this.recentToolStripMenuItem.Name = "recentToolStripMenuItem";
            this.recentToolStripMenuItem.Size = new System.Drawing.Size(119, 22);
            this.recentToolStripMenuItem.Text = "Recent...";
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabelMsg,
            this.toolStripStatusLabelCursorPosition});
            this.statusStrip1.Location = new System.Drawing.Point(0, 556);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(901, 24);
            this.statusStrip1.TabIndex = 7;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabelMsg
            // 
            this.toolStripStatusLabelMsg.Name = "toolStripStatusLabelMsg";
            this.toolStripStatusLabelMsg.Size = new System.Drawing.Size(39, 19);
            this.toolStripStatusLabelMsg.Text = "Ready";
            this.toolStripStatusLabelMsg.Click += new System.EventHandler(this.toolStripStatusLabelMsg_Click);
            // 
            // toolStripStatusLabelCursorPosition
            // 
            this.toolStripStatusLabelCursorPosition.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.All;
            this.toolStripStatusLabelCursorPosition.BorderStyle = System.Windows.Forms.Border3DStyle.SunkenOuter;
            this.toolStripStatusLabelCursorPosition.Name = "toolStripStatusLabelCursorPosition";
            this.toolStripStatusLabelCursorPosition.Size = new System.Drawing.Size(19, 19);
            this.toolStripStatusLabelCursorPosition.Text = "()";
            this.toolStripStatusLabelCursorPosition.ToolTipText = "Cursor Position";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 25);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.cvc);
            this.splitContainer1.Size = new System.Drawing.Size(901, 531);
            this.splitContainer1.SplitterDistance = 293;
            this.splitContainer1.TabIndex = 8;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.LineColor = System.Drawing.SystemColors.Highlight;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this.propertyGrid1.Size = new System.Drawing.Size(293, 531);
            this.propertyGrid1.TabIndex = 0;
            this.propertyGrid1.ToolbarVisible = false;
            this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
            this.propertyGrid1.SelectedGridItemChanged += new System.Windows.Forms.SelectedGridItemChangedEventHandler(this.propertyGrid1_SelectedGridItemChanged);
            this.propertyGrid1.SelectedObjectsChanged += new System.EventHandler(this.propertyGrid1_SelectedObjectsChanged);
            // 
            // cvc
            // 
            this.cvc.AllowDrop = true;
            this.cvc.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cvc.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.cvc.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cvc.Location = new System.Drawing.Point(0, 0);
            this.cvc.Margin = new System.Windows.Forms.Padding(4);
            this.cvc.Marquee = ((FMGeometry.Rect2)(resources.GetObject("cvc.Marquee")));
            this.cvc.Name = "cvc";
            this.cvc.RubberBand = ((FMGeometry.Line2)(resources.GetObject("cvc.RubberBand")));
            this.cvc.Size = new System.Drawing.Size(604, 531);
            this.cvc.TabIndex = 0;
            this.cvc.CursorPosition += new System.EventHandler(this.cvc_CursorPosition);
            this.cvc.DragDrop += new System.Windows.Forms.DragEventHandler(this.cvc_DragDrop);
            this.cvc.DragOver += new System.Windows.Forms.DragEventHandler(this.cvc_DragOver);
            this.cvc.KeyUp += new System.Windows.Forms.KeyEventHandler(this.cvc_KeyUp);
            // 
            // openFileDialog
            // 
            this.openFileDialog.Filter = "Supported Types|*.cxf;*.shx;*.dxf;*.wmf|Contour Files|*.cxf|Unifont Files|*.shx|DXF Files|*.dxf|Windows Metafiles|*.wmf|All Files|*.*";
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = "Supported Types|*.cxf;*.dxf|Contour Files|*.cxf|DXF Files|*.dxf";
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.oneToolStripMenuItem,
            this.twoToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(95, 48);
            // 
            // oneToolStripMenuItem
            // 
            this.oneToolStripMenuItem.Name = "oneToolStripMenuItem";
            this.oneToolStripMenuItem.Size = new System.Drawing.Size(94, 22);
            this.oneToolStripMenuItem.Text = "one";
            // 
            // twoToolStripMenuItem
            // 
            this.twoToolStripMenuItem.Name = "twoToolStripMenuItem";
            this.twoToolStripMenuItem.Size = new System.Drawing.Size(94, 22);
            this.twoToolStripMenuItem.Text = "two";
            // 
            // ContourViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(901, 580);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.KeyPreview = true;
            this.Name = "ContourViewForm";
            this.Text = "Contour Viewer";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ContourViewForm_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.ContourViewForm_KeyPress);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.ContourViewForm_KeyUp);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Designer container that holds contextMenuStrip1 for disposal.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private FMGraphicView.GraphicViewControl cvc;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonFile;
        private System.Windows.Forms.ToolStripMenuItem recentToolStripMenuItem;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelMsg;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem oneToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem twoToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabelCursorPosition;
        /// <summary>
        /// Public so toolbar building and EnableClassMenu can reach it.
        /// </summary>
        public System.Windows.Forms.ToolStrip toolStrip1;
        /// <summary>
        /// Public so code outside the form can reach the grid.
        /// </summary>
        public System.Windows.Forms.PropertyGrid propertyGrid1;

    }
}
