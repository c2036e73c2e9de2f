/*
 * Stops an editable combo box from losing its typed text when the selection clears because that
 * text matches no item. Each change stores the resulting text and index for the next comparison.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace MireNia.ClassContent
{
    public class MyCombox : ComboBox
    {
        string _previousText;
        int _previousIndex;

        /// <summary>Prevents losing text if selection is cleared when not present in list</summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            if (!IsEditable)
            {
                base.OnSelectionChanged(e);
                return;
            }

            bool shouldUpdateText = true;

            // Only a change from a real selection to none suppresses the base text update, and
            // only when the stored text is absent from Items.
            if (_previousIndex != -1
                && this.SelectedIndex == -1
                && !this.Items.Contains(_previousText))
            {
                shouldUpdateText = false;
                SetUpdatingText(true);
            }

            base.OnSelectionChanged(e);

            if (!shouldUpdateText) SetUpdatingText(false);

            _previousText = Text;
            _previousIndex = this.SelectedIndex; //Must be after base call
        }

        void SetUpdatingText(bool val)
        {
            // Sets ComboBox's non-public UpdatingText property through reflection. If the property
            // is not found, nothing changes.
            PropertyInfo pi = typeof(ComboBox).GetProperty("UpdatingText"
                                        , BindingFlags.NonPublic | BindingFlags.Instance);
            if (null != pi) pi.SetValue(this, val);
        }
    }
}
