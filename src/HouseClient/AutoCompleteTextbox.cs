using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using HousePostCommon;


namespace HouseClient
{
    /// <summary>
    /// A TextBox that lists matching HouseAreaInfo names in a panel under itself while the user
    /// types. Matching runs against ShortPy, Py and AreaName, and picking an entry reports AreaName
    /// through OnSelectTextEventHandler.
    /// </summary>
    public class AutoCompleteTextbox : TextBox
    {
        public delegate void SelectTextDelgate(string text);
        /// <summary>
        /// Raised with the chosen AreaName after Text has been set to it.
        /// </summary>
        public event SelectTextDelgate OnSelectTextEventHandler;
        // ListBox to hold AutoComplete Entries        
        private ListBox listBox;
        // holds old value of TextBox
        private string oldText;
        // required designer variable.
        private System.ComponentModel.IContainer components = null;
        // Panel will dock the ListBox to the controls parent form.
        private Panel panel;
        // Panel width
        private int PanelWidth = 0;
        // Panel Height
        private int PanelHeight = 10;
        public AutoCompleteTextbox()
        {
            //Default couldbe configurable in the designer.
            MinTypedCharacters = 2;
            //Default, could be configurable in the designer.
            CaseSensitive = false;
            //Initialize new AutoComplete data source. public for convinient access from within a form.
            AutoCompleteList= new List<HouseAreaInfo>();
            //customize the ListBox to liik smilar to native autocomplete dropdown.
            listBox = new ListBox();
            listBox.Name = "SuggestionListBox";
            listBox.Font = Font;
            listBox.Visible = true;
            listBox.BorderStyle = BorderStyle.None;
            //instantiate new panel.
            panel = new Panel();
            //customize.
            panel.Visible = false;
            panel.Font = Font;
            panel.BorderStyle = BorderStyle.FixedSingle;
            panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panel.ClientSize = new Size(1, 1);
            panel.Name = "SuggestionPanel";
            panel.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            panel.Margin = new System.Windows.Forms.Padding(0, 0, 0, 0);
            panel.BackColor = Color.Transparent;
            panel.ForeColor = Color.Transparent;
            panel.Text = "";
            //ripples in the panel like an additional form layout, so lets trigger the display of the controls withj not items.
            panel.PerformLayout();          
            //lets add our ListBox to the panel...
            if (!panel.Controls.Contains(listBox))
            {
                panel.Controls.Add(listBox);
            }
             //strech the ListBox within its parent, we need to do that because we initialized our ListBox 
            //with new operator and not thrugh the designer, another can be add( Names, Bounding boz, and so on.... )
            listBox.Dock = DockStyle.Fill;
            listBox.SelectionMode = SelectionMode.One;
            //attach event handlers for menu navigation and enterkey    
            listBox.KeyDown += new KeyEventHandler(listBox_KeyDown);
            //attach event handlers for the mouse ( double or single Left Click).....            
            listBox.MouseClick += new MouseEventHandler(listBox_MouseClick);
            listBox.MouseDoubleClick += new MouseEventHandler(listBox_MouseDoubleClick);
            CurrentAutoCompleteList = new List<string>();
            // The ListBox is bound to this one list instance. Matches are cleared and added in
            // place, so the binding has to be refreshed through its CurrencyManager rather than
            // rebound.
            listBox.DataSource = CurrentAutoCompleteList;
            oldText = Text;
            CaseSensitive = false;
            // This overrides the value of 2 set at the top, so the effective default is 0.
            MinTypedCharacters = 0;
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                {
                    components.Dispose();
                }
            base.Dispose(disposing);
        }
        #region New properties...
        /// <summary>
        /// Dataset for AutoComplete, to be filled by the controls parent form.
        /// </summary>
        public List<HouseAreaInfo> AutoCompleteList { get; set; }

        /// <summary>
        /// Determines whether or not we search case sensitive.
        /// </summary>
        public bool CaseSensitive { get; set; }

        /// <summary>
        /// How many chars the user types to start lookup.
        /// </summary>
        public int MinTypedCharacters { get; set; }
     
        /// <summary>
        /// Zugriff auf ListBox.SelectedIndex.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return listBox.SelectedIndex;
            }
            set
            {
                // Setting ListBox.SelectedIndex on an empty list throws, so an empty list keeps
                // its current index.
                if (listBox.Items.Count != 0)
                           listBox.SelectedIndex = value;
            }
        }
        /// <summary>
        /// List Holding all matched values and which is a datasource for Listbox.
        /// </summary>
        private List<string> CurrentAutoCompleteList { get; set; }
        #endregion

        #region New methods...
        /// <summary>
        /// Inline wrapper; if the controls parent window is a form we are dealing with a window form application (smart clients).
        /// </summary>
        private Form ParentForm
        {
            // The panel is added to the form rather than to the textbox's parent, so it can draw
            // over sibling controls.
            get { return this.Parent == null ? null : this.Parent.FindForm(); }
        }
        /// <summary>
        /// Hides the suggestion panel and removes it from the parent form.
        /// </summary>
        public void HideSuggestionListBox()
        {
            // The panel can only be attached to a form, so with no form there is nothing to hide
            // or remove.
            if (ParentForm != null)
            {
                panel.Hide();
                if (ParentForm.Controls.Contains(panel))
                    ParentForm.Controls.Remove(panel);
            }
        }
        /// <summary>
        /// Fix for enterkey in ListBox not firing native KeyUp event.
        /// </summary>
        /// <param name="args"></param>
        protected override void OnKeyDown(KeyEventArgs args)
        {
            //Menu Navigation
            if (args.KeyCode == Keys.Up)
            {
                // MoveSelectionInListBox clamps out-of-range targets, so Up at index 0 stays on 0
                // and PageDown near the end lands on the last item.
                MoveSelectionInListBox(SelectedIndex - 1);
                args.Handled = true;
            }
            else if (args.KeyCode == Keys.Down)
            {
                MoveSelectionInListBox(SelectedIndex + 1);
                args.Handled = true;
            }
            else if (args.KeyCode == Keys.Prior)
            {
                MoveSelectionInListBox(SelectedIndex - 10);
                args.Handled = true;
            }
            else if (args.KeyCode == Keys.Next)
            {
                MoveSelectionInListBox(SelectedIndex + 10);
                args.Handled = true;
            }
            // EnterKey is pressed -> Event fot this one is missing in the main dorm...
            else if (args.KeyCode == Keys.Return)
            {                
                // Return is handled here so the key does not reach the base TextBox.
                SelectItem();
                args.Handled = true;
            }
            else
            {
                base.OnKeyDown(args);
            }
        }
        protected override void OnLostFocus(EventArgs e)
        {
            // When focus moves into the suggestion panel, for example on a click in the list, the
            // panel stays open so the click can still select an item.
            if (!panel.ContainsFocus)
            {
                base.OnLostFocus(e);
                HideSuggestionListBox();
            }
        }
        /// <summary>
        /// Overriden method to set our AutoCompletion code in place...
        /// </summary>        
        protected override void OnTextChanged(EventArgs args)
        {
            // oldText is updated only after ShowSuggests has run, so ShowSuggests compares the new
            // Text against the previous value.
            if (!this.DesignMode)  ShowSuggests();  base.OnTextChanged(args);oldText = Text;
        }
        /// <summary>
        /// Fix for enterkey in the suggestion panel not firing a KeyDpwn/Up event in the main form.
        /// </summary>
        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {               
                SelectItem();
                e.Handled = true;
            }
        }
        /// <summary>
        /// Handle single click
        /// </summary>
        private void listBox_MouseClick(object sender, MouseEventArgs e)
        {         
        SelectItem();
        }
        /// <summary>
        /// Handle double click
        /// </summary>
        private void listBox_MouseDoubleClick(object sender, MouseEventArgs e)
        {         
            SelectItem();
        }
        /// <summary>
        /// Inline wrapper making the Menu Navigation code more convinient to read.
        /// </summary>
        private void MoveSelectionInListBox(int Index)
        {
            //If negative, move to the first item
            if (!(Index > -1))   SelectedIndex = 0;
            //if larger than last item, move to last item
            else if (Index > listBox.Items.Count - 1)   SelectedIndex = listBox.Items.Count - 1;
            else  SelectedIndex = Index;            
        }
        /// <summary>
        /// Always returns true, whether or not an item was selected.
        /// </summary>
        private bool SelectItem()
        {
            //is something selected
            if (listBox.Items.Count > 0 && SelectedIndex > -1)
            {
                //fetch and set the selected value
                string s = listBox.SelectedItem.ToString();
                // Setting Text raises OnTextChanged, which runs ShowSuggests and can reopen the
                // panel. The hide call below runs after that and closes it again.
                Text = s;
                if (OnSelectTextEventHandler != null)
                    OnSelectTextEventHandler(s);
                //hide the panel
                HideSuggestionListBox();
            }
            return true;
        }
        private void ShowSuggests()
        {
            // With MinTypedCharacters at 0, an empty Text still searches. IndexOf with an empty
            // string returns 0, so every entry matches and the whole list is shown.
            if (Text.Length >= MinTypedCharacters)
            {
                panel.SuspendLayout();                

                if (Text.Length > 0 && oldText==Text.Substring(0, Text.Length - 1))
                {
                    UpdateCurrentAutoCompleteList();
                }
                else if (oldText.Length > 0 && Text == oldText.Substring(0, oldText.Length - 1))
                {
                    UpdateCurrentAutoCompleteList();
                }
                else
                {
                    UpdateCurrentAutoCompleteList();
                }
                if (CurrentAutoCompleteList != null && CurrentAutoCompleteList.Count > 0)
                {
                    //Show the panel after CurrentAutoCompleteList is loaded.
                    panel.Show();
                    panel.BringToFront();
                    // Showing the panel can move focus away, so focus goes back to the textbox and
                    // typing continues without interruption.
                    Focus();
                }
                else
                {
                    HideSuggestionListBox();
                }
                // This pairs with the SuspendLayout above. Every path through the branch reaches
                // this call.
                panel.ResumeLayout(true);
            }
            else
            {
                HideSuggestionListBox();
            }
        }
        /// <summary>
        /// for performance we dont rebind the ListBox datasource if we dont have to...
        /// </summary>
        private void UpdateCurrentAutoCompleteList()
        {
            CurrentAutoCompleteList.Clear();
            // The panel is never narrower than the textbox itself. It only grows when a matching
            // name measures wider.
            PanelWidth = Width;
            // Height starts at 10 and gains 12 per match while it is below 200. For example, 16
            // matches give 10 + 16×12 = 202, and every further match leaves it at 202.
            PanelHeight = 10;


            int listMessWidth=0;
            foreach (HouseAreaInfo k in AutoCompleteList)
            {
                if (CaseSensitive)
                {
                    // Pinyin fields are compared ignoring case even in this branch. Only AreaName
                    // uses a case-sensitive comparison here.
                    if (k.ShortPy.IndexOf(Text, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                        k.Py.IndexOf(Text, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                        k.AreaName.IndexOf(Text) > -1
                        )
                    {
                        // An unbounded size keeps the name on a single line, so the width is that
                        // of the whole name. NoPadding measures the text without extra margins.
                        listMessWidth =  TextRenderer.MeasureText(
                             k.AreaName,
                             Font,
                             new Size(Int32.MaxValue, Int32.MaxValue),
                             TextFormatFlags.NoPadding).Width;
                        if(listMessWidth>PanelWidth)
                             PanelWidth = listMessWidth;
                        // Height stops growing once it passes 200, so a long match list scrolls
                        // inside the ListBox instead of stretching the panel.
                        if(PanelHeight<200)
                             PanelHeight += 12;
                        CurrentAutoCompleteList.Add(k.AreaName);
                    }
                       
                }
                else
                {
                    if (k.ShortPy.IndexOf(Text, StringComparison.InvariantCultureIgnoreCase) > -1 || 
                        k.Py.IndexOf(Text, StringComparison.InvariantCultureIgnoreCase) > -1 ||
                        k.AreaName.IndexOf(Text, StringComparison.InvariantCultureIgnoreCase) > -1 
                        ){
                              listMessWidth =  TextRenderer.MeasureText(
                             k.AreaName,
                             Font,
                             new Size(Int32.MaxValue, Int32.MaxValue),
                             TextFormatFlags.NoPadding).Width;
                             if(listMessWidth>PanelWidth)
                                  PanelWidth = listMessWidth;
                             if(PanelHeight<200)
                                  PanelHeight += 12;
                            
                             CurrentAutoCompleteList.Add(k.AreaName);
                        }
                }

            }

            // The list is filled and the panel size computed before the binding is refreshed, so
            // the panel and its items are updated together.
            UpdateListBoxItems();
        }
        /// <summary>
        /// Here the datasource is rebound and suggestionlist updated.
        /// </summary>
        private void UpdateListBoxItems()
        {
            // With no form there is nowhere to place the panel. The binding is then not refreshed,
            // even though the list has already changed.
            if (ParentForm != null)
            {
                // Height only exceeds 200 after the capped growth, that is, when more items match
                // than fit. The 22 extra pixels of width are added only in that case.
                if (PanelHeight>200)
                  PanelWidth += 22;
                panel.Width = PanelWidth;
                panel.Height = PanelHeight;
                // The panel is placed directly under the textbox, using the textbox's position on
                // the form plus its Height.
                panel.Location = ParentForm.PointToClient(this.Parent.PointToScreen(this.Location)) + new Size(0, Height);
                if (!ParentForm.Controls.Contains(panel))                
                    try{ParentForm.Controls.Add(panel);}catch{} 
                ((CurrencyManager)listBox.BindingContext[CurrentAutoCompleteList]).Refresh();                
            }
        }
        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
