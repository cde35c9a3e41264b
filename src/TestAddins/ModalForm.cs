/*
 * Defines an empty Windows Forms dialog whose constructor only builds its component container and
 * sets its caption; it adds no controls or handlers, and disposing it releases that container
 * before the base form.
 */
namespace TestAddins
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class ModalForm : System.Windows.Forms.Form
    {
        //  Required designer variable.
        private System.ComponentModel.IContainer components = null;

        #region DotNetDLLToMicroStationAPP
        public ModalForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit dispose, not on the finalizer path.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Text = "ModalForm";
        }
        #endregion

        #endregion
    }
}
