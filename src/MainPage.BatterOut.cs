/*
 * Drives the batter-out popup, where the user builds a fielding notation string in BO_Result from
 * numbered fielder buttons, a fly/pop/line/ground choice, a sacrifice check box and an
 * interference button. Each fielder click appends its digit, inserting a dash after a preceding
 * digit and dropping a trailing "U". The out-type handlers swap a single letter prefix on the same
 * string: F, P or L, or none for ground. BO_OK_Button stays disabled until the string holds
 * something recordable. OK and Cancel both pass control to playerMoving.moveToNewBase, then
 * BO_CloseThePopup restores the buttons and closes the popup.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace ScoreHelper
{
    public partial class MainPage : PhoneApplicationPage
    {
        /// <summary>
        /// Appends fielder 3 to the notation. For example "6" becomes "6-3" and "F" becomes "F3",
        /// while an empty string becomes "3" and then gets the "U" marker, giving "3U".
        /// </summary>
        private void BO_3_Click(object sender, RoutedEventArgs e)
        {
            // Every fielder button is re-enabled except the one just pressed, so the same digit
            // cannot be entered twice in a row; each digit handler below repeats this pattern for
            // its own button.
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = false;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            // The length guard is needed because the indexers below would throw on an empty
            // string.
            if (BO_Result.Text.Length > 0)
            {
                // remove a "U" on the end (if there) and insert a dash :
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
                // Only a digit earns a dash, so a letter prefix stays attached: "F" plus 3 gives
                // "F3", not "F-3". Traced: "1U" loses its "U" to become "1", gains a dash to
                // become "1-", and ends as "1-3".
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' &&
                    BO_Result.Text[BO_Result.Text.Length - 1] <= '9')
                {
                    BO_Result.Text = BO_Result.Text + "-";
                }
            }

            BO_Result.Text = BO_Result.Text + "3";
            // The comparison is against the whole string, so only a lone digit with no letter
            // prefix and no earlier fielder gets the "U"; "F3" and "6-3" are left unmarked.
            if (BO_Result.Text == "3" || BO_Result.Text == "1")  // too short for an assist
            {
                BO_Result.Text = BO_Result.Text + "U";
            }

            // Any digit makes the result recordable, including a first one typed after a bare
            // letter prefix.
            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Same steps as BO_3_Click for fielder 4, but without the "U" rule, so a lone "4" stays as
        /// it is. Example: "6" becomes "6-4".
        /// </summary>
        private void BO_4_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = false;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            if (BO_Result.Text.Length > 0)
            {
                // remove a "U" on the end (if there) and insert a dash :
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' &&
                    BO_Result.Text[BO_Result.Text.Length - 1] <= '9')
                {
                    BO_Result.Text = BO_Result.Text + "-";
                }
            }

            BO_Result.Text = BO_Result.Text + "4";
            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Fielder 5, same steps as BO_4_Click. Example: "F" becomes "F5", and "1U" becomes "1-5".
        /// </summary>
        private void BO_5_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = false;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            if (BO_Result.Text.Length > 0)
            {
                // remove a "U" on the end (if there) and insert a dash :
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' &&
                    BO_Result.Text[BO_Result.Text.Length - 1] <= '9')
                {
                    BO_Result.Text = BO_Result.Text + "-";
                }
            }

            BO_Result.Text = BO_Result.Text + "5";
            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Fielder 6, same steps as BO_4_Click. Example: "4" becomes "4-6".
        /// </summary>
        private void BO_6_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = false;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            if (BO_Result.Text.Length > 0)
            {
                // remove a "U" on the end (if there) and insert a dash :
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' &&
                    BO_Result.Text[BO_Result.Text.Length - 1] <= '9')
                {
                    BO_Result.Text = BO_Result.Text + "-";
                }
            }

            BO_Result.Text = BO_Result.Text + "6";
            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Fielder 7, same steps as BO_4_Click. Example: "L" becomes "L7".
        /// </summary>
        private void BO_7_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = false;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            if (BO_Result.Text.Length > 0)
            {
                // remove a "U" on the end (if there) and insert a dash :
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' &&
                    BO_Result.Text[BO_Result.Text.Length - 1] <= '9')
                {
                    BO_Result.Text = BO_Result.Text + "-";
                }
            }

            BO_Result.Text = BO_Result.Text + "7";
            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Fielder 8, same steps as BO_4_Click. Example: "P" becomes "P8".
        /// </summary>
        private void BO_8_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = false;
            BO_9.IsEnabled = true;

            if (BO_Result.Text.Length > 0)
            {
                // remove a "U" on the end (if there) and insert a dash :
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' &&
                    BO_Result.Text[BO_Result.Text.Length - 1] <= '9')
                {
                    BO_Result.Text = BO_Result.Text + "-";
                }
            }

            BO_Result.Text = BO_Result.Text + "8";
            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Fielder 9, same steps as BO_4_Click. Example: "F" becomes "F9", and an empty string
        /// becomes just "9".
        /// </summary>
        private void BO_9_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = false;

            if (BO_Result.Text.Length > 0)
            {
                // remove a "U" on the end (if there) and insert a dash :
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] >= '0' &&
                    BO_Result.Text[BO_Result.Text.Length - 1] <= '9')
                {
                    BO_Result.Text = BO_Result.Text + "-";
                }
            }

            BO_Result.Text = BO_Result.Text + "9";
            BO_OK_Button.IsEnabled = true;
        }

        /// <summary>
        /// Switches the result to a fly out with an "F" prefix. An existing "L" or "P" prefix is
        /// removed first, and a trailing "U" is dropped, since that marker is only added to a bare
        /// digit with no prefix.
        /// </summary>
        private void BO_Fly_RadioButton_Click(object sender, RoutedEventArgs e)
        {
            // All fielders are enabled here, because after a change of out type any digit may
            // follow.
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            // The catch absorbs the IndexOutOfRangeException the indexers throw. An empty string
            // fails at Text[0]; a lone "L" or "P" becomes empty once its prefix is cut, then fails
            // at the last-character check. Both cases fall through to produce a plain "F".
            try
            {
                if (BO_Result.Text[0] == 'F')
                {
                    // Returning here leaves the OK button and SAC check box exactly as they were.
                    return; // already there
                }
                if (BO_Result.Text[0] == 'L' || BO_Result.Text[0] == 'P')
                {
                    BO_Result.Text = BO_Result.Text.Substring(1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
            }
            catch
            {
                // nothing to handle
            }

            // Examples: "3U" becomes "3" and then "F3"; "P8" becomes "8" and then "F8".
            BO_Result.Text = "F" + BO_Result.Text;
            // A bare "F" names no fielder, so OK stays disabled until a digit is added.
            if (BO_Result.Text.Length > 1)
            {
                BO_OK_Button.IsEnabled = true;
            }
            else
            {
                BO_OK_Button.IsEnabled = false;
            }
            // Only fly and ground leave the sacrifice box usable; on OK a checked box becomes
            // SacFly for a fly and Sacrifice for anything else.
            BO_SAC_CheckBox.IsEnabled = true;
        }

        /// <summary>
        /// Same steps as the fly handler but with a "P" prefix. Example: "F6" becomes "P6".
        /// </summary>
        private void BO_Pop_RadioButton_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            try
            {
                if (BO_Result.Text[0] == 'P')
                {
                    return; // already there
                }
                if (BO_Result.Text[0] == 'F' || BO_Result.Text[0] == 'L')
                {
                    BO_Result.Text = BO_Result.Text.Substring(1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
            }
            catch
            {
                // nothing to handle
            }

            BO_Result.Text = "P" + BO_Result.Text;
            if (BO_Result.Text.Length > 1)
            {
                BO_OK_Button.IsEnabled = true;
            }
            else
            {
                BO_OK_Button.IsEnabled = false;
            }
            // The box is unchecked as well as disabled, so a sacrifice chosen under another type
            // cannot carry over into OK.
            BO_SAC_CheckBox.IsEnabled = false;
            BO_SAC_CheckBox.IsChecked = false;
        }

        /// <summary>
        /// Same steps as the fly handler but with an "L" prefix. Example: "3U" becomes "L3".
        /// </summary>
        private void BO_Line_RadioButton_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            try
            {
                if (BO_Result.Text[0] == 'L')
                {
                    return; // already there
                }
                if (BO_Result.Text[0] == 'F' || BO_Result.Text[0] == 'P')
                {
                    BO_Result.Text = BO_Result.Text.Substring(1);
                }
                if (BO_Result.Text[BO_Result.Text.Length - 1] == 'U')
                {
                    BO_Result.Text = BO_Result.Text.Substring(0, BO_Result.Text.Length - 1);
                }
            }
            catch
            {
                // nothing to handle
            }

            BO_Result.Text = "L" + BO_Result.Text;
            if (BO_Result.Text.Length > 1)
            {
                BO_OK_Button.IsEnabled = true;
            }
            else
            {
                BO_OK_Button.IsEnabled = false;
            }
            BO_SAC_CheckBox.IsEnabled = false;
            BO_SAC_CheckBox.IsChecked = false;
        }

        /// <summary>
        /// Ground removes any letter prefix and adds none, leaving the digits alone to describe the
        /// play. Examples: "F3" becomes "3U", and "L6" becomes "6".
        /// </summary>
        private void BO_Ground_RadioButton_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            // Here the try only guards Text[0] against an empty string; there is no last-character
            // access as in the other type handlers.
            try
            {
                if (BO_Result.Text[0] == 'F' || BO_Result.Text[0] == 'P' ||
                    BO_Result.Text[0] == 'L')
                {
                    BO_Result.Text = BO_Result.Text.Substring(1);
                }
            }
            catch
            {
                // nothing to handle
            }

            // Restores the "U" that the lettered handlers strip, so switching "3U" to fly and back
            // gives "F3" and then "3U" again.
            if (BO_Result.Text == "3" || BO_Result.Text == "1")  // too short for an assist
            {
                BO_Result.Text = BO_Result.Text + "U";
            }

            // Unlike the lettered types, a single character here is already a fielder digit, so
            // any non-empty string enables OK.
            if (BO_Result.Text.Length > 0)
            {
                BO_OK_Button.IsEnabled = true;
            }
            else
            {
                BO_OK_Button.IsEnabled = false;
            }
            BO_SAC_CheckBox.IsEnabled = true;
        }

        /// <summary>
        /// Marks the play as interference. It clears the notation and disables every fielder
        /// button, but leaves OK enabled with the empty string. BO_OK_Button_Click reads
        /// BO_INT_Button.IsChecked, not this text, to decide on interference.
        /// </summary>
        private void BO_INT_Button_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = false;
            BO_2.IsEnabled = false;
            BO_3.IsEnabled = false;
            BO_4.IsEnabled = false;
            BO_5.IsEnabled = false;
            BO_6.IsEnabled = false;
            BO_7.IsEnabled = false;
            BO_8.IsEnabled = false;
            BO_9.IsEnabled = false;

            BO_Result.Text = "";
            BO_OK_Button.IsEnabled = true;

            BO_SAC_CheckBox.IsEnabled = false;
            BO_SAC_CheckBox.IsChecked = false;
        }

        /// <summary>
        /// Resets the notation to the prefix of the checked out type, or to empty when ground or
        /// nothing is selected. OK is disabled so a bare prefix cannot be recorded. The SAC box is
        /// unchecked but keeps the enabled state the type handlers gave it.
        /// </summary>
        private void BO_Clear_Button_Click(object sender, RoutedEventArgs e)
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            if (BO_Fly_RadioButton.IsChecked == true)
            {
                BO_Result.Text = "F";
            }
            else if (BO_Line_RadioButton.IsChecked == true)
            {
                BO_Result.Text = "L";
            }
            else if (BO_Pop_RadioButton.IsChecked == true)
            {
                BO_Result.Text = "P";
            }
            else
            {
                BO_Result.Text = "";
            }
            BO_OK_Button.IsEnabled = false;
            BO_SAC_CheckBox.IsChecked = false;
        }

        /// <summary>
        /// Examples: "6-3" with SAC unchecked sends ", 6-3" and PlayResult.BatterOut; "F9" with SAC
        /// checked and Fly selected sends ", F9" and PlayResult.SacFly.
        /// </summary>
        private void BO_OK_Button_Click(object sender, RoutedEventArgs e)
        {
            String resultString = ", " + BO_Result.Text;
            PlayResult playResult = PlayResult.BatterOut;
            if (BO_SAC_CheckBox.IsChecked == true)
            {
                if (BO_Fly_RadioButton.IsChecked == true)
                {
                    playResult = PlayResult.SacFly;
                }
                else
                {
                    playResult = PlayResult.Sacrifice;
                }
            }
            // Only the description is replaced; the playResult chosen above is still what
            // moveToNewBase receives.
            if (BO_INT_Button.IsChecked == true)  // interference overrides any other result
            {
                resultString = ", interference";
            }

            // handle the movement of the runner (aspects which don't involve the popup):
            playerMoving.moveToNewBase(true, playResult, resultString);

            BO_CloseThePopup();
        }

        /// <summary>
        /// Makes the same call as OK but with false, PlayResult.None and an empty description; the
        /// popup closes either way.
        /// </summary>
        private void BO_Cancel_Button_Click(object sender, RoutedEventArgs e)
        {
            playerMoving.moveToNewBase(false, PlayResult.None, "");

            BO_CloseThePopup();
        }

        /// <summary>
        /// Shared by OK and Cancel. Re-enabling all fielder buttons undoes both the single disabled
        /// digit and the interference lock, so the popup next opens with every fielder available.
        /// enableAfterPopups runs before IsOpen is cleared.
        /// </summary>
        private void BO_CloseThePopup()
        {
            BO_1.IsEnabled = true;
            BO_2.IsEnabled = true;
            BO_3.IsEnabled = true;
            BO_4.IsEnabled = true;
            BO_5.IsEnabled = true;
            BO_6.IsEnabled = true;
            BO_7.IsEnabled = true;
            BO_8.IsEnabled = true;
            BO_9.IsEnabled = true;

            enableAfterPopups();

            BatterOutPopup.IsOpen = false;
        }
    }
}
