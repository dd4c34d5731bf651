/*
 * UI plugin contract that loads customers asynchronously and exposes tab items, a detail grid, a
 * parent window, menus and a custom control, reporting load, logout and update-check results
 * through events.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DalmeVel.Services;
using DalmeVel.Models;

namespace DalmeVel.Ui
{
    public interface IPlugin
    {
        void LoadDataAsync(List<Customer> customers = null);

        List<TabItem> TabItems { get; set; }

        Grid DetailPage { get; set; }

        Window ParentWindow { get; set; }

        List<Menu> MenuItems { get; set; }

        UserControl UserDefinitionControl { get; set; }

        event EventHandler<ServiceEventArgs<List<Customer>>> LoadDataCompleted;

        event EventHandler<ServiceEventArgs<bool>> LogoutCompleted;

        event EventHandler<ServiceEventArgs<bool>> CheckUpdateCompleted;
    }
}
