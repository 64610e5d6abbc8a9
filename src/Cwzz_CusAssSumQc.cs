/*
 * Sets up a query-condition dialog built on FrmQueryConditionInput, giving it a size, caption and
 * input-style code, and attaching handlers to the inherited OK and default buttons. The OK button
 * runs a validation check, then builds the query condition string through the base form, and
 * closes the dialog only when that succeeds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using ZENLEREX.Win.Frm;


namespace ZENLEREX.Client.Cwzz
{
    /// <summary>
    /// Summary description for Cwzz_CusAssSumQc.
    /// </summary>
    public class Cwzz_CusAssSumQc : ZENLEREX.Win.Frm.FrmQueryConditionInput
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;
        
        public Cwzz_CusAssSumQc()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// OkButton and DefaultButton are inherited from the base form, so only their names and
        /// click handlers are set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.OkButton.Name = "OkButton";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            this.DefaultButton.Name = "DefaultButton";
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);

            // 
            // Cwzz_CusAssSumQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Cwzz_CusAssSumQc";
            this.Name = "Cwzz_CusAssSumQc";
            this.StateExplain = false;
            this.Text = "客户总帐查询条件";
        }
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            this.InputControlResume();
        }
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            //判断录入的条件的有效性
            if (! this.JudgeConditions()) return;
            // When building the condition string returns false, the dialog stays open so the
            // entries can be corrected.
            if (this.CreateQueryConditionString())
            {
                this.Close();
            }

        }
        /// <summary>
        /// Returns true for any input, so OK always goes on to build the condition string.
        /// </summary>
        private bool JudgeConditions()
        {
            return true;
        }
    }
}
