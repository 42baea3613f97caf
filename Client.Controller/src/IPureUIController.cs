/*
 * Contract for the UI controller that holds the current PAC type, region, loaded BL document, main
 * window and current selection (rec set, record, type choice), and that reloads or refreshes the
 * UI when documents or sets change.
 */
using BL.Core.Interface;
using Pritatro.CommonCPS.Server.CommonDBConstants;
using System.Collections.Generic;
using System.Windows;

namespace Client.Controller
{
    public interface IPureUIController
    {
        PACType CurPACType { get;}
        RegionName CurRegion { get;}
        IBLDocument BLDocument { get;}
        Window MainWindow{ get;}//mainwindow
        IRecSet CurSelectedRecSet { get;}//当前的recset
        IRecord CurSelectedRecord{ get;}
        KeyValuePair<string, object> CurSelectedTypeChoice { get;}
        void JumpToSelectedField(IField field);
        void ReloadUIPerInputDoc(IBLDocument doc);//输入或者切换文件时
        void ReloadUIBySetChange(ISet set);
        void SelectLeftViewNodeChangedByNavView();
        void RefreshUIPerDocChange();
    }
}
