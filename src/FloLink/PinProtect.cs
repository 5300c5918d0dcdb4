using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace FloLink
{
    public partial class PinProtect : Form
    {
        // Stored meter PIN
        private byte[] PIN;

        // Unlock output (Caller checks this value to see if
        //                unlock passed or ending)
        public bool UNLOCK;
        public bool READ_ONLY;
        public bool CANCELLED;
        public bool PIN_WAS_SET;
        public bool PIN_WAS_RESET;

        // Active focused PIN textbox class-level variable, as Validated
        // event is not fired when "Show PIN" button is clicked and send back 
        // focus to previously selected textbox.
        private TextBox currentPINFocus;
        private readonly PinProtectMode formMode;

        // FloMeterComms object if user specified, called before the PIN is known
        private evaBinaryComms.FloMeterComms FM;

        /// <summary>
        /// Non-custom writable PIN constructor. 
        /// 
        /// Valid to call for Continental and ValveTrack meters. Takes existing configuration's PIN
        /// and matches it with what the user enters
        /// </summary>
        /// <param name="_pin"></param>
        public PinProtect(PinProtectMode mode, byte[] _pin)
        {
            InitializeComponent();

            this.UNLOCK = false;
            this.CANCELLED = true;
            this.PIN_WAS_SET = false;
            this.PIN_WAS_RESET = false;
            this.PIN = _pin;

            this.formMode = mode;
        }

        /// <summary>
        /// Smarter writable PIN constructor (custom flometer PINunlock/PINset) constructor.
        /// 
        /// Valid for only Hydrus meters. New method of checking the PIN beyond the what is already
        /// internally stored in the meter.
        /// </summary>
        /// <param name="_fm"></param>
        public PinProtect(PinProtectMode mode, evaBinaryComms.FloMeterComms _fm)
        {
            InitializeComponent();

            this.UNLOCK = false;
            this.CANCELLED = true;
            this.PIN_WAS_SET = false;
            this.PIN_WAS_RESET = false;
            this.PIN = null;
            this.FM = _fm;

            this.formMode = mode;
        }

        private void PinProtect_Load(object sender, EventArgs e)
        {
            // PIN unlock specific setup
            if (this.formMode == PinProtectMode.UNLOCK)
            {
                this.Text = Properties.Resources.ApplicationName + " | PIN Entry";
                lblResult.Visible = false;
            }
            // Set PIN -specific setup
            else if (this.formMode == PinProtectMode.SET)
            {
                this.Text = Properties.Resources.ApplicationName + " | Set PIN";

                lblResult.Visible = false;
                txtPin1.UseSystemPasswordChar = false;
                txtPin2.UseSystemPasswordChar = false;
                txtPin3.UseSystemPasswordChar = false;
                txtPin4.UseSystemPasswordChar = false;
                showPIN.Visible = false;
                showPIN.Enabled = false;
                linkForgotPIN.Visible = false;
                skipPINEntry.Visible = false;
                skipPINEntry.Enabled = false;
                
                // Replace & swap location of skipPIN button for apply button
                this.applyPIN.Location = skipPINEntry.Location;
                applyPIN.Visible = true;

                lblLine1.Visible = false;
                lblLine2.Text = "Specify a new PIN code:";
            }

            // Ignore previous PIN digits set, start anew
            this.txtPin1.Text = "";
            this.txtPin2.Text = "";
            this.txtPin3.Text = "";
            this.txtPin4.Text = "";

            // Set default focus to first PIN box and record it
            // in case it needs to be referenced later by the
            // "Show PIN" button next to the main textboxes
            txtPin1.Focus();
            currentPINFocus = txtPin1;
        }

        // --------- PIN digit entry events, auto shifting between main PIN boxes ---------------------//
        private void txtPin1_TextChanged(object sender, EventArgs e)
        {
            lblResult.Visible = false;

            // First validate input, clean it up if user entered something > 9 
            byte PIN1;
            if (byte.TryParse(txtPin1.Text, out PIN1))
            {
                if (PIN1 > 9) txtPin1.Text = (PIN1 % 10).ToString();

                // Set focus for next PIN digit and watch events
                this.txtPin2.Focus();
                currentPINFocus = txtPin2;
            }
        }

        private void txtPin2_TextChanged(object sender, EventArgs e)
        {
            lblResult.Visible = false;

            // First validate input, clean it up if user entered something > 9 
            byte PIN2;
            if (byte.TryParse(txtPin2.Text, out PIN2))
            {
                if (PIN2 > 9) txtPin2.Text = (PIN2 % 10).ToString();

                // Set focus for next PIN digit and watch events
                this.txtPin3.Focus();
                currentPINFocus = txtPin3;
            }
        }

        private void txtPin3_TextChanged(object sender, EventArgs e)
        {
            lblResult.Visible = false;

            // First validate input, clean it up if user entered something > 9 
            byte PIN3;
            if (byte.TryParse(txtPin3.Text, out PIN3))
            {
                if (PIN3 > 9) txtPin3.Text = (PIN3 % 10).ToString();

                // Set focus for next PIN digit and watch events
                this.txtPin4.Focus();
                currentPINFocus = txtPin4;
            }
        }

        private void txtPin4_TextChanged(object sender, EventArgs e)
        {
            byte PIN4;
            byte[] PINEntry = new byte[4];
            if (byte.TryParse(txtPin4.Text, out PIN4))
            {
                if (PIN4 > 9) txtPin4.Text = (PIN4 % 10).ToString();

                // Get user input for comparison and unpacking
                if (!byte.TryParse(txtPin1.Text, out PINEntry[0])) PINEntry[0] = 0;
                if (!byte.TryParse(txtPin2.Text, out PINEntry[1])) PINEntry[1] = 0;
                if (!byte.TryParse(txtPin3.Text, out PINEntry[2])) PINEntry[2] = 0;
                PINEntry[3] = byte.Parse(txtPin4.Text);
                
                // If they match, close this form and return unlock = true
                if (formMode == PinProtectMode.UNLOCK)
                {
                    // If select Hydrus meter (above mode==11), bypass old method of using already read PIN from device
                    // and send the PIN to the meter, allowing it to decide if the PIN is correct
                    if (this.FM == null)
                    {
                        // Unlock only when the entry matches the meter's PIN
                        if ((PINEntry[0] != PIN[0]) ||
                            (PINEntry[1] != PIN[1]) ||
                            (PINEntry[2] != PIN[2]) ||
                            (PINEntry[3] != PIN[3]))
                        { lblResult.Visible = true; return; }
                        else
                        {
                            this.UNLOCK = true;
                            this.READ_ONLY = false;
                            this.CANCELLED = false;
                            this.Close();
                        }
                    }
                    else if ((this.FM != null) && (this.FM.model == evaBinaryComms.model_t.modelOM420))
                    {
                        string pin_candidate = txtPin1.Text + txtPin2.Text + txtPin3.Text + txtPin4.Text;
                        if (FM.PINunlock(pin_candidate))
                        {
                            this.UNLOCK = true;
                            this.READ_ONLY = false;
                            this.CANCELLED = false;
                            this.Close();
                        }
                        else { lblResult.Visible = true; return; }
                    }
                }
                else if (formMode == PinProtectMode.SET)
                {
                    // Make sure we can move forward with the PIN
                    applyPIN.Enabled = true;
                    return;
                }
            }
            else
                applyPIN.Enabled = false;
        }

        // --------- Click to enter PIN boxes all scenarios -------------------------------------------//
        private void txtPin1_Enter(object sender, EventArgs e)
        {
            txtPin1.Text = "";
            currentPINFocus = txtPin1;
        }
        private void txtPin2_Enter(object sender, EventArgs e)
        {
            txtPin2.Text = "";
            currentPINFocus = txtPin2;
        }
        private void txtPin3_Enter(object sender, EventArgs e)
        {
            txtPin3.Text = "";
            currentPINFocus = txtPin3;
        }
        private void txtPin4_Enter(object sender, EventArgs e)
        {
            txtPin4.Text = "";
            currentPINFocus = txtPin4;
        }

        // --------- Miscellaneous buttons and their events -------------------------------------------//
        // Skip PIN Entry & cancel PIN buttons
        private void skipPIN(object sender, EventArgs e)
        {
            this.UNLOCK = false;
            this.READ_ONLY = true;
            this.CANCELLED = false;
            this.Close();
        }

        // Show PIN button mouse click events
        private void showPIN_MouseDown(object sender, MouseEventArgs e)
        {
            txtPin1.UseSystemPasswordChar = false;
            txtPin2.UseSystemPasswordChar = false;
            txtPin3.UseSystemPasswordChar = false;
            txtPin4.UseSystemPasswordChar = false;
        }
        private void showPIN_MouseUp(object sender, MouseEventArgs e)
        {
            txtPin1.UseSystemPasswordChar = true;
            txtPin2.UseSystemPasswordChar = true;
            txtPin3.UseSystemPasswordChar = true;
            txtPin4.UseSystemPasswordChar = true;

            // Reset focus to textbox before releasing Show PIN button
            currentPINFocus.Focus();
        }

        // Close form and load all meters once more
        private void cancelPINEntry_Click(object sender, EventArgs e)
        {
            this.UNLOCK = false;
            this.READ_ONLY = true;
            this.CANCELLED = true;
            this.Close();
        }

        // Open up link to PIN reset information
        private void forgotPINLink_Click(object sender, EventArgs e)
        {
            Process.Start(Properties.Resources.CustomerSupportForgotPINURL);
        }   

        // -------------------------------------------- FloMeterComms-specific triggered events --------------------------------------------//
        // Apply PIN button(s) (set a new PIN to device)
        private void btnApplyPIN(object sender, EventArgs e)
        {
            if (this.FM == null)
            {
                MessageBox.Show("Meter does not support changing PIN through " + Properties.Resources.ApplicationName,
                            "PIN Apply Failure", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Check for 0 PIN matching the reset PIN
            string pin = txtPin1.Text + txtPin2.Text + txtPin3.Text + txtPin4.Text;
            DialogResult resetAnswer = DialogResult.No;
            if (pin.Equals("0000"))
            {
                resetAnswer = MessageBox.Show("The specified PIN will not lock the meter. Setting the PIN to this value will " +
                                              "perform the same operation as the 'Reset PIN' menu item.\n\n" +
                                              "Do you wish to proceed with PIN reset/clear?",
                                              "Invalid PIN Value", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);
                if (resetAnswer == DialogResult.No) return;
            }

            // Save and close program under the newly set PIN
            if (!FM.PINset(pin))
            {
                MessageBox.Show("Unable to set new PIN. The meter may be PIN protected, "
                                + "or new PIN does not meet the meter's PIN requirements",
                            "PIN Apply Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }
            if (!FM.saveConfig())
            {
                MessageBox.Show("Failed to save the new PIN", "PIN Apply Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // Show success message dependant on PIN set or reset/clear
            if (resetAnswer == DialogResult.No)
            {
                MessageBox.Show("PIN successfully set. The meter will not be PIN locked until "
                                + "power-cycled or the 'Lock Config' button is clicked",
                            "PIN Successfully Applied", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.PIN_WAS_SET = true;
            }
            else
            {
                MessageBox.Show("PIN successfully Reset/Cleared",
                            "PIN Reset", MessageBoxButtons.OK, MessageBoxIcon.Information);
                this.PIN_WAS_SET = false;
                this.PIN_WAS_RESET = true;
            }

            // All done..
            this.Close();
        }
    }
}
