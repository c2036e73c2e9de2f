/*
 * Holds a bindable collection of FirmwareInfo items and raises PropertyChanged when the whole
 * collection is replaced.
 */
using MireNia.View;
using MahApps.Metro.Controls;
using MainEquipmentUpdate;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MireNia.ViewModel
{
    public class DataService : INotifyPropertyChanged
    {
        public ObservableCollection<FirmwareInfo> ItemBacnetDevices
        {
            get => _itemBacnetDevices;
            set
            {
                // ObservableCollection compares by reference here, so only a different collection
                // instance raises the notification; adds and removes inside the same collection
                // are reported by the collection itself.
                if (!_itemBacnetDevices.Equals(value))
                {
                    _itemBacnetDevices = value;
                    this.OnPropertyChanged();
                }
            }
        }
        private ObservableCollection<FirmwareInfo> _itemBacnetDevices = new ObservableCollection<FirmwareInfo>();
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the caller's name, so a call from the setter reports
        /// "ItemBacnetDevices".
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => this.PropertyChanged?.Invoke((object)this, new PropertyChangedEventArgs(propertyName));
    }
}
