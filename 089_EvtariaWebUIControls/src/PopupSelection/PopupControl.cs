using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace Evtaria.Web.UI.Controls.PopupSelection
{
    /// <summary>
    /// The portal's pick list: a PopupSelectionControl that raises ValueChanged when a post
    /// changes its value, shows a watermark while nothing is chosen, and hides or shows its
    /// items by a rule. Hiding the chosen item moves the choice to the first item still shown
    /// and raises ValueChanged with SelectedValueHided.
    /// </summary>
    public class PopupControl : PopupSelectionControl
    {
        public class ValueChangedEventArgs : EventArgs
        {
            public ValueChangedEventArgs(string strNewValue, string strOldValue)
            {
                NewValue = strNewValue;
                OldValue = strOldValue;
            }

            public string NewValue { get; private set; }
            public string OldValue { get; private set; }

            /// <summary>
            /// The chosen values of a control with checkboxes; null for a single choice.
            /// </summary>
            public string[] NewValues { get; set; }

            /// <summary>
            /// The value changed because the chosen item was hidden.
            /// </summary>
            public bool SelectedValueHided { get; set; }
        }

        public delegate void ValueChangedDelegate(PopupControl sender, ValueChangedEventArgs e);

        public event ValueChangedDelegate ValueChanged;

        public string WatermarkText
        {
            get { return ViewState["WatermarkText"] as string ?? ""; }
            set { ViewState["WatermarkText"] = value; }
        }

        /// <summary>
        /// Every item of the tree, in tree order.
        /// </summary>
        public IEnumerable<TreeListItem> AllItems
        {
            get { return GetAllItems(); }
        }

        /// <summary>
        /// Shows or hides startItem and the items below it that match.
        /// </summary>
        public void SetItemsVisibility(Func<TreeListItem, bool> predicate, bool bVisible, TreeListItem startItem)
        {
            TreeListItem selectedItem = SelectedItem;
            bool bSelectedWasVisible = selectedItem != null && selectedItem.Visible;
            SetVisibility(predicate, bVisible, startItem);
            if (!bSelectedWasVisible || selectedItem.Visible)
                return;

            string strOldValue = Value;
            TreeListItem firstShown = GetAllItems().FirstOrDefault(item => item.Visible && item.Selectable && item.Enabled);
            Value = firstShown == null ? "" : firstShown.Value;
            RaiseValueChanged(strOldValue, true);
        }

        private static void SetVisibility(Func<TreeListItem, bool> predicate, bool bVisible, TreeListItem item)
        {
            if (predicate(item))
                item.Visible = bVisible;
            foreach (TreeListItem child in item.Items)
                SetVisibility(predicate, bVisible, child);
        }

        protected override void OnValueChanged(string strOldValue)
        {
            RaiseValueChanged(strOldValue, false);
        }

        private void RaiseValueChanged(string strOldValue, bool bSelectedValueHided)
        {
            if (ValueChanged == null)
                return;
            ValueChangedEventArgs args = new ValueChangedEventArgs(Value, strOldValue);
            if (CheckboxesEnabled)
                args.NewValues = SelectedValues;
            args.SelectedValueHided = bSelectedValueHided;
            ValueChanged(this, args);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            bool bNothingChosen = CheckboxesEnabled ? SelectedValues.Length == 0 : SelectedItem == null;
            if (bNothingChosen && !String.IsNullOrEmpty(WatermarkText))
                writer.AddAttribute(HtmlTextWriterAttribute.Title, WatermarkText);
        }
    }
}
