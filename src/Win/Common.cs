using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using ZENLEREX.Win.UserControl;

namespace ZENLEREX.Win.Common
{
    public class CommonFunction
    {
        /// <summary>
        /// The control of that Name anywhere inside the parent, or null.
        /// </summary>
        public static Control FindControl(Control parent, string sName)
        {
            Control[] controls = parent.Controls.Find(sName, true);
            return controls.Length > 0 ? controls[0] : null;
        }
    }

    public class GetQueryConditionValue
    {
        /// <summary>
        /// The Value of the row of that Name in a condition table, "" when there is none.
        /// </summary>
        public static string GetValue(DataTable dtQueryCondition, string sName)
        {
            foreach (DataRow dr in dtQueryCondition.Rows)
            {
                if (dr["Name"].ToString().Trim() == sName)
                {
                    return dr["Value"].ToString();
                }
            }
            return "";
        }
    }

    public class AccessDataSet
    {
        /// <summary>
        /// The request DataSet of an application server operation: its name is the operation's code.
        /// </summary>
        public DataSet CreatInDataSet(string sOperationCode)
        {
            return new DataSet(sOperationCode);
        }
    }

    public class CreatorQueryConditionTable
    {
        /// <summary>
        /// An empty condition table: one (Name, Value) row an entry.
        /// </summary>
        public DataTable Creator()
        {
            DataTable dtQueryCondition = new DataTable("QueryCondition");
            dtQueryCondition.Columns.Add("Name");
            dtQueryCondition.Columns.Add("Value");
            return dtQueryCondition;
        }
    }

    public class StaticVariable
    {
        public static ZENLEREXWebService sZENLEREXWebService;
        public static string MessageBoxTitle = "";
        public static string OperationUserName = "";
        public static string OperationCompanyName = "";
    }

    /// <summary>
    /// The client of the application server: a request DataSet goes as XML with its schema to the
    /// server's URL, and the reply comes back the same way.
    /// </summary>
    public class ZENLEREXWebService
    {
        private string sUrl;

        public ZENLEREXWebService(string sUrl)
        {
            this.sUrl = sUrl;
        }

        /// <summary>
        /// False when the reply holds an Exception table (Message); a server out of reach gives one too.
        /// </summary>
        public bool Execute(DataSet dsIn, ref DataSet dsOut)
        {
            StringWriter swIn = new StringWriter();
            dsIn.WriteXml(swIn, XmlWriteMode.WriteSchema);
            dsOut = new DataSet();
            try
            {
                using (WebClient wc = new WebClient())
                {
                    wc.Encoding = Encoding.UTF8;
                    dsOut.ReadXml(new StringReader(wc.UploadString(sUrl, swIn.ToString())), XmlReadMode.ReadSchema);
                }
            }
            catch (WebException ex)
            {
                DataTable dtException = dsOut.Tables.Add("Exception");
                dtException.Columns.Add("Message");
                dtException.Rows.Add(ex.Message);
            }
            return !dsOut.Tables.Contains("Exception");
        }
    }

    /// <summary>
    /// The program's message box.
    /// </summary>
    public class MessageWindow : Form
    {
        public Label lblMessage = new Label();
        private PictureBox picIcon = new PictureBox();
        private Button btnOk = new Button();

        public MessageWindow()
        {
            picIcon.SetBounds(12, 12, 32, 32);
            lblMessage.AutoSize = true;
            lblMessage.MaximumSize = new Size(480, 0);
            lblMessage.Location = new Point(56, 18);
            btnOk.Text = "确定";
            btnOk.DialogResult = DialogResult.OK;
            AcceptButton = btnOk;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.AddRange(new Control[] { picIcon, lblMessage, btnOk });
        }

        public static DialogResult Show(string sText, string sCaption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (MessageWindow frm = new MessageWindow())
            {
                frm.Text = sCaption;
                frm.lblMessage.Text = sText;
                frm.picIcon.Image = (icon == MessageBoxIcon.Error ? SystemIcons.Error : SystemIcons.Information).ToBitmap();
                return frm.ShowDialog();
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            ClientSize = new Size(Math.Max(280, lblMessage.Right + 20), Math.Max(picIcon.Bottom, lblMessage.Bottom) + 50);
            btnOk.Location = new Point(ClientSize.Width - btnOk.Width - 12, ClientSize.Height - btnOk.Height - 12);
            base.OnLoad(e);
        }
    }

    /// <summary>
    /// The data files beside the program: InputControlsStyles.xml holds each screen's inputs (Input),
    /// grid columns (Column), title and help text (Screen); PrintModels.xml holds the print templates (Model).
    /// </summary>
    public class InputControlsStyles
    {
        private static Dictionary<string, DataSet> dataFiles = new Dictionary<string, DataSet>();

        /// <summary>
        /// The rows of one table of a data file that belong to a screen or template code.
        /// </summary>
        public static DataRow[] Select(string sFile, string sTable, string sCode)
        {
            if (!dataFiles.ContainsKey(sFile))
            {
                DataSet dsFile = new DataSet();
                dsFile.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, sFile));
                dataFiles[sFile] = dsFile;
            }
            return dataFiles[sFile].Tables[sTable].Rows.Cast<DataRow>().Where(dr => dr["Code"].ToString() == sCode).ToArray();
        }

        /// <summary>
        /// Adds a caption and an input for each Input row of the screen, then gives each its default.
        /// </summary>
        public static void CreateInputControls(Control container, string sCode, int iWidth, EventHandler selectedIndexChanged)
        {
            foreach (DataRow dr in Select("InputControlsStyles.xml", "Input", sCode))
            {
                Label lblCaption = new Label();
                lblCaption.Text = dr["Caption"].ToString();
                lblCaption.AutoSize = true;
                lblCaption.Anchor = AnchorStyles.Left;
                Control con;
                if (dr["Kind"].ToString() == "InputComboBox")
                {
                    InputComboBox cbo = new InputComboBox();
                    cbo.BindingContext = new BindingContext();
                    if (dr["Typed"].ToString() != "1")
                    {
                        cbo.DropDownStyle = ComboBoxStyle.DropDownList;
                    }
                    if (dr["Items"].ToString() != "")
                    {
                        DataTable dtItems = new DataTable();
                        dtItems.Columns.Add("Value");
                        dtItems.Columns.Add("Text");
                        foreach (string sItem in dr["Items"].ToString().Split(';'))
                        {
                            dtItems.Rows.Add(sItem.Split(':'));
                        }
                        cbo.DisplayMember = "Text";
                        cbo.ValueMember = "Value";
                        cbo.DataSource = dtItems;
                    }
                    cbo.SelectedIndexChanged += selectedIndexChanged;
                    con = cbo;
                }
                else
                {
                    con = new HLabel();
                }
                con.Name = dr["Name"].ToString();
                con.Width = iWidth;
                con.Anchor = AnchorStyles.Left;
                lblCaption.Visible = con.Visible = dr["Hidden"].ToString() != "1";
                container.Controls.Add(lblCaption);
                container.Controls.Add(con);
            }
            ResumeInputControls(container, sCode);
        }

        /// <summary>
        /// Puts back each input's default.
        /// </summary>
        public static void ResumeInputControls(Control container, string sCode)
        {
            DataTable dtDefault = new CreatorQueryConditionTable().Creator();
            foreach (DataRow dr in Select("InputControlsStyles.xml", "Input", sCode))
            {
                dtDefault.Rows.Add(dr["Name"], dr["Default"]);
            }
            DataSet dsDefault = new DataSet();
            dsDefault.Tables.Add(dtDefault);
            new CommonProcess().BrowseRowData(container, "QueryCondition", dsDefault);
        }
    }
}
