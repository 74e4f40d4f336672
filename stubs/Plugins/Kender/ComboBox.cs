// Stand-in for the Kender.uGUI ComboBox component: holds its items and the selected index (nothing is drawn).
using System.Collections.Generic;
using UnityEngine;

namespace Kender.uGUI
{
    /// <summary>One entry of a <see cref="ComboBox"/>.</summary>
    public class ComboBoxItem
    {
        public ComboBoxItem(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; set; }
    }

    /// <summary>A drop-down list: items added in order, one selected by index (the first by default).</summary>
    public class ComboBox : MonoBehaviour
    {
        private readonly List<ComboBoxItem> _items = new List<ComboBoxItem>();
        private int _selectedIndex;

        /// <summary>The items, in the order added.</summary>
        public ComboBoxItem[] Items
        {
            get { return _items.ToArray(); }
        }

        /// <summary>The selected item's position.</summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; }
        }

        /// <summary>Appends one item per caption.</summary>
        public void AddItems(params string[] captions)
        {
            foreach (string caption in captions)
            {
                _items.Add(new ComboBoxItem(caption));
            }
        }
    }
}
