/*
 * A base Windows Forms form that relabels itself and its contents for a chosen culture by looking
 * up strings in the derived form's resources. updateLanguage builds a resource manager and culture
 * and stores them in shared fields. It then walks the control tree, the menu tree and the
 * registered tab pages, list-view column headers and data-grid columns, replacing each text for
 * which a non-empty resource string exists. Derived forms register non-control items with the
 * Add*ToDictionary helpers before switching language; otherwise those items keep their current
 * text.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Resources;
using System.Globalization;   

namespace DiverPocket.BL
{
    /// <summary>
    /// Base form that can update its displayed texts when the language changes.
    /// </summary>
    public class UII : System.Windows.Forms.Form
    {
        /// <summary>
        /// Null until updateLanguage runs, so every Update method depends on that call having
        /// happened first.
        /// </summary>
        private System.Resources.ResourceManager rm;
        private System.Globalization.CultureInfo cu;
        /// <summary>
        /// Maps each registered item to the resource name used as the key prefix, for example
        /// "name.Text"; each map stays null until its first registration.
        /// </summary>
        private Dictionary<MenuItem, string> _menus;
        private Dictionary<TabPage, string> _tabPages;
        private Dictionary<ColumnHeader, string> _columnHeader;
        private Dictionary<DataGridTextBoxColumn, string> _dataGridTextBoxColumn;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;

        // ========= constructor ========
        public UII()
        {
            InitializeComponent();
        }

        #region Dynamic control language update
        /// <summary>
        /// Updates the displayed controls when changing language.
        /// </summary>
        /// <param name="language"></param>
        protected void updateLanguage(string language)
        {
            // base.GetType() yields the runtime type, so the resources of the most derived form
            // are loaded, not those of UII.
            rm = new System.Resources.ResourceManager(base.GetType());
            cu = new System.Globalization.CultureInfo(language);


            // A missing key makes GetString return null, and Text then reads back as an empty
            // string on a form, which the next check treats as missing.
            Text = rm.GetString("$this.Text", cu);
            if (Text.Equals(""))
            {
                Text = Gui.ResourceManagerWrapper.ApplicationTitle;
                Text = Gui.ResourceManagerWrapper.MessageBoxTitle;
            }

            // Recurses through all child controls before the menus and the registered items are
            // handled.
            updateControls(this);

            if (this.Menu != null)
            {
                UpdateMenus();
            }

            UpdateTabs();
            UpdateColumnHeaders();
            UpdateDataGridTextBoxColumn();
        }

        /// <summary>
        /// Returns at once if no menu item was ever registered, because the recursive overload
        /// reads _menus without a null check.
        /// </summary>
        private void UpdateMenus()
        {
            if (_menus == null)
            {
                return;
            }

            string name;
            foreach (MenuItem menu in ((Menu)this.Menu).MenuItems)
            {
                name = string.Empty;
                if (this.Menu != null)
                {
                    UpdateMenus(((Menu)this.Menu).MenuItems);
                }
                if (name != "")
                {
                    menu.Text = name;
                }
            }
        }

        private void UpdateTabs()
        {
            if (_tabPages == null)
            {
                return;
            }

            // The boxed Dictionary enumerator implements IDictionaryEnumerator, which gives access
            // through Entry to both key and value.
            IDictionaryEnumerator enumerator = (IDictionaryEnumerator)_tabPages.GetEnumerator();

            while(enumerator.MoveNext())
            {
                string name = string.Empty;
                _tabPages.TryGetValue((TabPage)enumerator.Entry.Key, out name);
                string text = string.Empty;
                // Only non-empty lookups replace the text, so a page without a translation keeps
                // its current caption.
                text = rm.GetString(name + ".Text", cu);
                if (text != null && text != "")
                {
                    ((TabPage)enumerator.Entry.Key).Text = text;
                }

            }
        }

        private void UpdateColumnHeaders()
        {
            if (_columnHeader == null)
            {
                return;
            }

            IDictionaryEnumerator enumerator = (IDictionaryEnumerator)_columnHeader.GetEnumerator();

            while (enumerator.MoveNext())
            {
                string name = string.Empty;
                _columnHeader.TryGetValue((ColumnHeader)enumerator.Entry.Key, out name);
                string text = string.Empty;
                // Column headers use the "name.Text" key, like tab pages.
                text = rm.GetString(name + ".Text", cu);
                if (text != null && text != "")
                {
                    ((ColumnHeader)enumerator.Entry.Key).Text = text;
                }

            }

        }

        private void UpdateDataGridTextBoxColumn()
        {
            if (_dataGridTextBoxColumn == null)
            {
                return;
            }

            IDictionaryEnumerator enumerator = (IDictionaryEnumerator)_dataGridTextBoxColumn.GetEnumerator();

            while (enumerator.MoveNext())
            {
                string name = string.Empty;
                _dataGridTextBoxColumn.TryGetValue((DataGridTextBoxColumn)enumerator.Entry.Key, out name);
                string text = string.Empty;
                // Data-grid columns are looked up under "name.HeaderText" rather than ".Text".
                text = rm.GetString(name + ".HeaderText", cu);
                if (text != null && text != "")
                {
                    ((DataGridTextBoxColumn)enumerator.Entry.Key).HeaderText = text;
                }

            }
        }
 
        /// <summary>
        /// Updates the text of the control and all of its child controls from the resources.
        /// </summary>
        /// <param name="control"></param>
        protected void updateControls(Control control)
        {
            // Only these control types have their Text replaced; any exception, such as missing
            // resources, is swallowed so the walk goes on.
            if (control is TextBox || control is Label || control is Button || control is CheckBox || control is TabPage || control is Form || control is RadioButton)
            {
                try
                {
                    string text = string.Empty;
                    text = rm.GetString(control.Name + ".Text", cu);
                    if (text != null && text != "")
                    {
                        control.Text = text;
                    }

                }
                catch{ }
            }
            // ComboBox items follow the designer's key pattern: for a box named cb with three
            // items the keys are "cb.Items", "cb.Items1" and "cb.Items2".
            if (control is ComboBox)
            {
                try
                {
                    int count = ((ComboBox)control).Items.Count;
                    // The selection is saved before the loop and restored after it, because
                    // replacing an item in Items can change the selected index.
                    int index = ((ComboBox)control).SelectedIndex;

                    for (int i = 0; i < count; i++)
                    {
                        string text = string.Empty;
                        if (i > 0)
                        {
                            text = rm.GetString(control.Name + ".Items" + i.ToString(), cu);
                        }
                        else
                        {
                            text = rm.GetString(control.Name + ".Items", cu);
                        }
                        if (text != null && text != "")
                        {
                            ((ComboBox)control).Items[i] = text;
                        }
                    }
                    ((ComboBox)control).SelectedIndex = index;
                }
                catch { }
            }
            // Recursion here also reaches the children of controls whose own text was not
            // replaced, such as panels.
            foreach (Control c in control.Controls)
            {
                updateControls(c);
            }

        }

        #region Menu behaviour

        protected virtual void AddMenusToDictionary()
        {
        }

        /// <summary>
        /// Registering the same item again replaces its name instead of throwing, because
        /// Dictionary.Add would fail on a duplicate key.
        /// </summary>
        protected void AddMenuToDictionary(MenuItem menuItem, string name)
        {
            if (_menus == null)
            {
                _menus = new Dictionary<MenuItem, string>();
            }
            if (_menus.ContainsKey(menuItem))
            {
                _menus.Remove(menuItem);
            }
            _menus.Add(menuItem, name);
        }

        #endregion

        #region Tab behaviour

        protected virtual void AddTabsToDictionary()
        {
        }

        /// <summary>
        /// Same replace-on-duplicate rule as the menu registration, applied to tab pages.
        /// </summary>
        protected void AddTabToDictionary(TabPage tabPage, string name)
        {
            if (_tabPages == null)
            {
                _tabPages = new Dictionary<TabPage, string>();
            }
            if (_tabPages.ContainsKey(tabPage))
            {
                _tabPages.Remove(tabPage);
            }
            _tabPages.Add(tabPage, name);
        }

        #endregion

        #region Datagrid TextboxColumns behaviour

        protected virtual void AddDGTBCSoDictionary()
        {
        }

        /// <summary>
        /// Same rule for data-grid text box columns, whose names are later used with the
        /// ".HeaderText" suffix.
        /// </summary>
        protected void AddDataGridTextBoxColumnToDictionary(DataGridTextBoxColumn textBox, string name)
        {
            if (_dataGridTextBoxColumn == null)
            {
                _dataGridTextBoxColumn = new Dictionary<DataGridTextBoxColumn, string>();
            }
            if (_dataGridTextBoxColumn.ContainsKey(textBox))
            {
                _dataGridTextBoxColumn.Remove(textBox);
            }
            _dataGridTextBoxColumn.Add(textBox, name);
        }

        #endregion

        #region Column Header Behaviour

        protected virtual void AddColumnHeadersToDictionary()
        {
        }

        /// <summary>
        /// Same rule for list-view column headers.
        /// </summary>
        protected void AddColumnHeaderToDictionary(ColumnHeader ch, string name)
        {
            if (_columnHeader == null)
            {
                _columnHeader = new Dictionary<ColumnHeader, string>();
            }
            if (_columnHeader.ContainsKey(ch))
            {
                _columnHeader.Remove(ch);
            }
            _columnHeader.Add(ch, name);
        }

        #endregion

        /// <summary>
        /// Depth-first walk of a menu collection. If an item is not registered, TryGetValue leaves
        /// name null, and concatenation then makes the key just ".Text". Exceptions on each item
        /// are caught, and that item's submenus are still visited.
        /// </summary>
        protected void UpdateMenus(Menu.MenuItemCollection mc)
        {
            string name;
            string text;
            foreach (MenuItem menu in mc)
            {
                try
                {
                    name = string.Empty;
                    _menus.TryGetValue(menu, out name);
                    text = string.Empty;
                    text = rm.GetString(name + ".Text", cu);
                    if (text != null && text != "")
                    {
                        menu.Text = text;
                    }
                }
                catch
                {
                }
                // The recursion ends at leaf items, whose MenuItems collection is empty.
                UpdateMenus(((Menu)menu).MenuItems);
            }
        }
        #endregion

        protected void checkScreenSize()
        {
            // Auto-scroll is turned off only when the primary working area is exactly 294 pixels
            // high; any other height turns it on.
            if (Screen.PrimaryScreen.WorkingArea.Height == 294)
            {
                this.AutoScroll = false;
            }
            else
            {
                this.AutoScroll = true;
            }
        }

        /// <summary>
        /// Exposes the culture from the last updateLanguage call; it is null before the first call.
        /// </summary>
        protected CultureInfo CuInfo
        {
            get
            {
                return cu;
            }
        }

        /// <summary>
        /// Exposes the resource manager from the last updateLanguage call, so derived forms can
        /// look up extra strings in the same culture.
        /// </summary>
        protected ResourceManager ReMa
        {

            get
            {
                return rm;
            }
        }
        #region Windows Form Designer generated code

        // ================= dispose =================
        protected override void Dispose(bool disposing)
        {
            // Components are only disposed on an explicit Dispose, not during finalization.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Assigns a main menu, so this.Menu is non-null after construction, and sets DPI-based
        /// auto-scaling with scrolling enabled by default.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            //
            // UII
            //
            this.Menu = this.mainMenu1;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Text = "UII";
            ((ScrollableControl)(this)).AutoScroll = true;
        }
        #endregion

    }
}
