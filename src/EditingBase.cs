/*
 * Keeps an editable item's name, editing, selection and unsaved-change flags, and raises
 * PropertyChanged whenever one of them actually changes so bound views can refresh. A handler
 * attached in the constructor reacts to every such notification by matching the item's presence in
 * the shared ModifiedItemsContainer.Items list to IsDirty. Assigning a new Name sets IsDirty, and
 * that change adds the item to the list.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;
using System.Xml.Linq;

namespace BelviNo
{
    /// <summary>
    /// Derived types pass in the XML element that backs them, and it is kept in StorageElement.
    /// </summary>
    public abstract class EditingBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The item is in ModifiedItemsContainer while it is dirty, so Storage.IsDirty sees it.
        /// </summary>
        protected EditingBase(XElement storageElement)
        {
            StorageElement = storageElement;
            // This handler is attached during construction, so it runs before any handler added
            // later. It fires for every property name, not only IsDirty.
            PropertyChanged += (s, e) =>
            {
                // Removing first and then adding only when dirty keeps a single entry per item.
                // Remove simply returns false if the item is not in the list.
                ModifiedItemsContainer.Items.Remove(this);
                if (IsDirty)
                    ModifiedItemsContainer.Items.Add(this);
            };
        }

        public XElement StorageElement { get; private set; }

        private bool _IsEditing;
        public bool IsEditing
        {
            get
            {
                return _IsEditing;
            }
            set
            {
                if (_IsEditing != value)
                {
                    _IsEditing = value;
                    NotifyPropertyChanged("IsEditing");
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                if (_IsSelected != value)
                {
                    _IsSelected = value;
                    NotifyPropertyChanged("IsSelected");
                }
            }
        }

        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                    // IsDirty is set before the Name notification, so the list is updated once on
                    // the IsDirty change and again on the Name change.
                    IsDirty = true;
                    NotifyPropertyChanged("Name");
                }
            }
        }

        private bool _IsDirty;
        public bool IsDirty
        {
            get
            {
                return _IsDirty;
            }
            set
            {
                if (_IsDirty != value)
                {
                    _IsDirty = value;
                    NotifyPropertyChanged("IsDirty");
                    // IsDirtyString is computed from IsDirty, so bindings to it must be told as
                    // well.
                    NotifyPropertyChanged("IsDirtyString");
                }
            }
        }

        public string IsDirtyString
        {
            get
            {
                if (IsDirty)
                {
                    return "Unsaved changes";
                }
                return "";
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string name)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
