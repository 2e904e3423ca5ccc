/*
 * Searches the shared error-list grid for text in one chosen column. The user enters a query and
 * picks a column, and the three check boxes supply the options; DynamicErrorListControl.Instance
 * then looks for the next match and moves to it. The Find button and the Enter key run the same
 * steps: store the query in the drop-down history, search, report when nothing matched, then
 * reselect the query. Escape pressed in any input control asks the plugin to hide the panel.
 * Instance always holds the most recently constructed panel.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using System.Windows;
using System.Linq.Expressions;
using BelraVex.ObmeRix.UI;
using BelraVex.ObmeRix.UI.DynamicErrorList;

namespace BelraVex.ObmeRix.UI
{
    /// <summary>
    /// Find in list window
    /// </summary>
    public class EVBENORSearchWindow : UserControl
    {
        /// <summary>
        /// Every constructor call assigns this, so it points at the newest panel. It stays null
        /// until the first one is built.
        /// </summary>
        public static EVBENORSearchWindow Instance = null;
        #region WindowPropertyAndEvents

        private WindowStatus currentState = null;
        /// <summary>
        /// Property CurrentState
        /// </summary>
        public WindowStatus CurrentState
        {
            get
            {
                return currentState;
            }
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException("value");
                }
                // Subscribing makes every later status change repaint the panel. The direct call
                // repaints at once for the new state. Each assignment adds one more handler.
                currentState = value;
                currentState.StatusChange += new EventHandler<EventArgs>(RefreshValues);
                RefreshValues(this, null);
            }
        }
        #endregion

        #region Controls

        private System.ComponentModel.IContainer components = null;
        private Button buttonFind;
        private Label label1;
        private ComboBox comboBoxFind;
        private Label label2;
        private ComboBox comboBoxPlaces;
        private GroupBox groupBox_options;
        private CheckBox checkBox_Up;
        private CheckBox checkBox_Whole;
        private CheckBox checkBox_MatchCase;

        #endregion

        #region Constructors
        /// <summary>
        /// Creates new EVBENORSearchWindow instance.
        /// </summary>
        public EVBENORSearchWindow()
        {
            Instance = this;
            InitializeComponent();
            
            // добавление вариантов поиска (places)
            comboBoxPlaces.DisplayMember = "ListBoxEntryP";
            // Each item is a PlacesItem whose ColumnNameP is the grid column name handed to
            // FindNext. Index 1 is the "Message" entry, so searches start in the message column.
            // The list is a DropDownList, so SelectedItem is always one of these three, which the
            // casts in the key and click handlers rely on.
            comboBoxPlaces.ValueMember = "ColumnNameP";
            comboBoxPlaces.Items.Add(new PlacesItem(Resources.SearchCode, "ErrorCode"));
            comboBoxPlaces.Items.Add(new PlacesItem(Resources.SearchMessage, "Message"));
            comboBoxPlaces.Items.Add(new PlacesItem(Resources.SearchFile, "ShortFile"));
            comboBoxPlaces.SelectedIndex = 1;

            // установка цветовой схемы
            ColorThemeManager.Manager.RescanColorTheme();
            // Runs after InitializeComponent because it recolours controls that must already
            // exist.
            UpdateColorTheme();
        }

        #endregion

        #region Functions

        /// <summary>
        /// обновление цветовой схемы для всех компонентов в окне
        /// </summary>
        public void UpdateColorTheme()
        {
            BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolWindowBackgroundCommon).Value;
            foreach(Control c in this.Controls)
            {
                // Only the panel's direct children are visited. Labels and the options group box
                // get theme colours, combo boxes and the button keep their defaults, and the check
                // boxes inside the group box are not reached by this loop.
                if (!(c is ComboBox) && !(c is Button))
                {
                    c.BackColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.ToolWindowBackgroundCommon).Value;
                    c.ForeColor = ColorThemeManager.Manager.GetColorForComponent(EVBENORColorIndexes.PropertyGridTextBold).Value;
                }
            }
            this.Refresh();
        }
        
        /// <summary>
        /// перерисовка окна
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arguments"></param>
        private void RefreshValues(object sender, EventArgs arguments)
        {        
            // Invalidate only schedules a repaint. The arguments are ignored, which is why the
            // setter can pass null.
            Invalidate();
        }

        /// <summary>
        /// Passes match case, search up and whole word in that order, plus the column name, and
        /// returns the grid's answer. Any exception is reported with the project group file name
        /// and becomes false, so callers also show "nothing found" after an error.
        /// </summary>
        private bool FindNext(string textToFind, PlacesItem columnToSearchIn)
        {
            try {
            return DynamicErrorListControl.Instance.FindTextInGridAndNavigateTo(
                checkBox_MatchCase.Checked,
                checkBox_Up.Checked,
                checkBox_Whole.Checked,
                columnToSearchIn.ColumnNameP,
                textToFind
            );
            } catch(Exception ex) {
                Utility.ProcessInternalError(ex, ProcessingEngine.PluginInstance.GetProjectGroupFilename());
                return false;
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// сработка при нажатии на кнопку "Найти далее".
        /// </summary>
        private void buttonFind_Click(object sender, EventArgs e)
        { 
            // An empty query neither searches nor adds a history entry.
            if (string.IsNullOrEmpty(comboBoxFind.Text)) {
                return;
            }
            // Contains uses string equality, so each exact query is stored once. "Foo" and "foo"
            // become two entries.
            if(!comboBoxFind.Items.Contains(comboBoxFind.Text)) {
                comboBoxFind.Items.Add(comboBoxFind.Text);
            }
            if(!FindNext(comboBoxFind.Text, (PlacesItem)comboBoxPlaces.SelectedItem)) {
                Utility.InformationMessage(string.Format(Resources.SearchNothingFound, comboBoxFind.Text));
            }

            // Selecting and focusing the query lets the next Enter repeat the search or typing
            // replace it.
            comboBoxFind.SelectAll();
            comboBoxFind.Focus();
        }
        /// <summary>
        /// сработка при нажатии на Enter в поле для ввода слова для поиска
        /// </summary>
        private void comboBoxFind_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter repeats exactly the Find button's sequence.
            if (e.KeyCode == Keys.Return)
            {
                if (string.IsNullOrEmpty(comboBoxFind.Text)) {
                    return;
                }
                if(!comboBoxFind.Items.Contains(comboBoxFind.Text)) {
                    comboBoxFind.Items.Add(comboBoxFind.Text);
                }
                if(!FindNext(comboBoxFind.Text, (PlacesItem)comboBoxPlaces.SelectedItem)) {
                    Utility.InformationMessage(string.Format(Resources.SearchNothingFound, comboBoxFind.Text));
                }
                
                comboBoxFind.SelectAll();
                comboBoxFind.Focus();
            }
            // The same key also reaches comboBoxFind_PreviewKeyDown, so a single Escape here can
            // call HideEVBENORSearchWindow from both handlers.
            if(e.KeyCode == Keys.Escape && e.KeyCode == Keys.Escape) {
                ProcessingEngine.PluginInstance.HideEVBENORSearchWindow();
            }
        }

        /// <summary>
        /// сработка при нажатии на Esc в поле для выбора столбца в котором ведется поиск
        /// </summary>
        private void comboBoxPlaces_KeyDown(object sender, KeyEventArgs e)
        {
            // Also wired to the button's and check boxes' KeyDown, so Escape hides the panel from
            // any of them.
            if (e.KeyCode == Keys.Escape)
            {
				ProcessingEngine.PluginInstance.HideEVBENORSearchWindow();
            }
        }

        /// <summary>
        /// сработка при нажатии на Esc в полях для ввода
        /// </summary>
        private void comboBoxFind_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Shared PreviewKeyDown handler for every input control. It does not mark keys as
            // input keys.
            if(e.KeyCode == Keys.Escape && e.KeyCode == Keys.Escape) {
                ProcessingEngine.PluginInstance.HideEVBENORSearchWindow();
            }
        }

        /// <summary>
        /// Anchoring stretches both combo boxes with the panel's width. Refresh repaints them at
        /// their new size.
        /// </summary>
        private void EVBENORSearchWindow_Resize(object sender, EventArgs e)
        {
            comboBoxPlaces.Refresh();
            comboBoxFind.Refresh();
        }
        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The base call disposes the child controls added in InitializeComponent.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout stays suspended until all controls are added. Tab order runs query box, Find
        /// button, column list, then the options group.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonFind = new Button();
            this.label1 = new Label();
            this.comboBoxFind = new ComboBox();
            this.label2 = new Label();
            this.comboBoxPlaces = new ComboBox();
            this.groupBox_options = new GroupBox();
            this.checkBox_Up = new CheckBox();
            this.checkBox_Whole = new CheckBox();
            this.checkBox_MatchCase = new CheckBox();
            this.groupBox_options.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonFind
            // 
            this.buttonFind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.buttonFind.Location = new System.Drawing.Point(187, 119);
            this.buttonFind.Name = "buttonFind";
            this.buttonFind.Size = new System.Drawing.Size(103, 24);
            this.buttonFind.TabIndex = 2;
            this.buttonFind.Text = "Find Next";
            this.buttonFind.UseVisualStyleBackColor = true;
            this.buttonFind.Click += new EventHandler(this.buttonFind_Click);
            this.buttonFind.KeyDown += new KeyEventHandler(this.comboBoxPlaces_KeyDown);
            this.buttonFind.PreviewKeyDown += new PreviewKeyDownEventHandler(this.comboBoxFind_PreviewKeyDown);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Find what:";
            // 
            // comboBoxFind
            // 
            this.comboBoxFind.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxFind.FormattingEnabled = true;
            this.comboBoxFind.Location = new System.Drawing.Point(3, 30);
            this.comboBoxFind.Name = "comboBoxFind";
            this.comboBoxFind.Size = new System.Drawing.Size(287, 21);
            this.comboBoxFind.TabIndex = 0;
            this.comboBoxFind.KeyDown += new KeyEventHandler(this.comboBoxFind_KeyDown);
            this.comboBoxFind.PreviewKeyDown += new PreviewKeyDownEventHandler(this.comboBoxFind_PreviewKeyDown);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 63);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(82, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Look in column:";
            // 
            // comboBoxPlaces
            // 
            this.comboBoxPlaces.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboBoxPlaces.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxPlaces.FormattingEnabled = true;
            this.comboBoxPlaces.Location = new System.Drawing.Point(3, 79);
            this.comboBoxPlaces.Name = "comboBoxPlaces";
            this.comboBoxPlaces.Size = new System.Drawing.Size(287, 21);
            this.comboBoxPlaces.TabIndex = 4;
            this.comboBoxPlaces.KeyDown += new KeyEventHandler(this.comboBoxPlaces_KeyDown);
            this.comboBoxPlaces.PreviewKeyDown += new PreviewKeyDownEventHandler(this.comboBoxFind_PreviewKeyDown);
            // 
            // groupBox_options
            // 
            this.groupBox_options.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox_options.Controls.Add(this.checkBox_Up);
            this.groupBox_options.Controls.Add(this.checkBox_Whole);
            this.groupBox_options.Controls.Add(this.checkBox_MatchCase);
            this.groupBox_options.Location = new System.Drawing.Point(4, 149);
            this.groupBox_options.Name = "groupBox_options";
            this.groupBox_options.Size = new System.Drawing.Size(286, 101);
            this.groupBox_options.TabIndex = 5;
            this.groupBox_options.TabStop = false;
            this.groupBox_options.Text = "Find options";
            // 
            // checkBox_Up
            // 
            this.checkBox_Up.AutoSize = true;
            this.checkBox_Up.Location = new System.Drawing.Point(7, 68);
            this.checkBox_Up.Name = "checkBox_Up";
            this.checkBox_Up.Size = new System.Drawing.Size(75, 17);
            this.checkBox_Up.TabIndex = 2;
            this.checkBox_Up.Text = "Search up";
            this.checkBox_Up.UseVisualStyleBackColor = true;
            this.checkBox_Up.KeyDown += new KeyEventHandler(this.comboBoxPlaces_KeyDown);
            this.checkBox_Up.PreviewKeyDown += new PreviewKeyDownEventHandler(this.comboBoxFind_PreviewKeyDown);
            // 
            // checkBox_Whole
            // 
            this.checkBox_Whole.AutoSize = true;
            this.checkBox_Whole.Location = new System.Drawing.Point(7, 44);
            this.checkBox_Whole.Name = "checkBox_Whole";
            this.checkBox_Whole.Size = new System.Drawing.Size(113, 17);
            this.checkBox_Whole.TabIndex = 1;
            this.checkBox_Whole.Text = "Match whole word";
            this.checkBox_Whole.UseVisualStyleBackColor = true;
            this.checkBox_Whole.KeyDown += new KeyEventHandler(this.comboBoxPlaces_KeyDown);
            this.checkBox_Whole.PreviewKeyDown += new PreviewKeyDownEventHandler(this.comboBoxFind_PreviewKeyDown);
            // 
            // checkBox_MatchCase
            // 
            this.checkBox_MatchCase.AutoSize = true;
            this.checkBox_MatchCase.Location = new System.Drawing.Point(7, 20);
            this.checkBox_MatchCase.Name = "checkBox_MatchCase";
            this.checkBox_MatchCase.Size = new System.Drawing.Size(82, 17);
            this.checkBox_MatchCase.TabIndex = 0;
            this.checkBox_MatchCase.Text = "Match case";
            this.checkBox_MatchCase.UseVisualStyleBackColor = true;
            this.checkBox_MatchCase.KeyDown += new KeyEventHandler(this.comboBoxPlaces_KeyDown);
            this.checkBox_MatchCase.PreviewKeyDown += new PreviewKeyDownEventHandler(this.comboBoxFind_PreviewKeyDown);
            // 
            // EVBENORSearchWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.groupBox_options);
            this.Controls.Add(this.comboBoxPlaces);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxFind);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonFind);
            this.Name = "EVBENORSearchWindow";
            this.Size = new System.Drawing.Size(293, 269);
            this.Resize += new EventHandler(this.EVBENORSearchWindow_Resize);
            this.groupBox_options.ResumeLayout(false);
            this.groupBox_options.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }

    /// <summary>
    /// Класс для предоставления данных о местах, где может производиться поиск
    /// </summary>
    public class PlacesItem 
    {
		/// <summary>
		/// ListBoxEntry is the text shown in the column drop-down through DisplayMember, and
		/// ColumnName is the grid column key. Both are set once in the constructor and only read
		/// afterwards.
		/// </summary>
		private string ColumnName;
		private string ListBoxEntry;
		/// <param name="listBoxEntry">Связь с панелью</param>
		/// <param name="columnName">Связь с нужным столбцом</param>
        public PlacesItem(string listBoxEntry, string columnName)
        {
            this.ColumnName = columnName;
            this.ListBoxEntry = listBoxEntry;
        }
        public string ColumnNameP {
            get {
                return ColumnName;
            }
        }
        public string ListBoxEntryP {
            get {
                return ListBoxEntry;
            }
        }
    }
}
