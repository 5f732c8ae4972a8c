// Add-in Express (AddinExpress.MSO) のスタンドイン。
// Office のアドインを作るための市販ライブラリで、この環境にはない。アドインモジュール
// (ADXAddinModule)、リボンのタブ・グループ・ボタン、Excel のイベントコンポーネントのうち、
// AddinModule が使うメンバーだけを持つ。Office の代わりに stubs/ExcelHost がモジュールを作り、
// ConnectToHost で Excel のスタンドインにつなぐ。リボンの表示とクリックはホストが行う。
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;

namespace AddinExpress.MSO
{
    public enum ADXOfficeHostApp
    {
        ohaExcel = 1
    }

    public enum ADXRibbons
    {
        msrExcelWorkbook = 2
    }

    public enum ADXRibbonXControlSize
    {
        Regular,
        Large
    }

    /// <summary>
    /// クリックされたリボンコントロール
    /// </summary>
    public interface IRibbonControl
    {
        string Id { get; }
    }

    public delegate void ADXRibbonOnAction_EventHandler(object sender, IRibbonControl control, bool pressed);

    public delegate void ADXHostActiveObject_EventHandler(object sender, object hostObj);

    /// <summary>
    /// アドインモジュール。Office が作成し、ホストアプリケーションに接続する。
    /// </summary>
    public class ADXAddinModule : Component
    {
        public ADXAddinModule()
        {
            CurrentInstance = this;
        }

        public static ADXAddinModule CurrentInstance { get; private set; }

        public object HostApplication { get; private set; }

        public string AddinName { get; set; }

        public ADXOfficeHostApp SupportedApps { get; set; }

        public virtual IContainer GetContainer()
        {
            return null;
        }

        public virtual void UninstallControls()
        {
        }

        /// <summary>
        /// COM 登録 (regasm) 時に呼ばれる。COM のないこの環境では登録先がない。
        /// </summary>
        public static void ADXRegister(Type t)
        {
        }

        /// <summary>
        /// This stub has an empty body, like ADXRegister, so unregistering changes nothing here; in
        /// Add-in Express, ADXUnregister removes the add-in's registration with Office.
        /// </summary>
        public static void ADXUnregister(Type t)
        {
        }

        /// <summary>
        /// モジュール作成後に Office が行う接続: HostApplication を設定し、
        /// イベントコンポーネントをホストのイベントにつなぐ。
        /// </summary>
        public void ConnectToHost(object hostApplication)
        {
            HostApplication = hostApplication;
            foreach (var events in GetContainer().Components.OfType<ADXExcelAppEvents>())
            {
                events.Connect((_Application) hostApplication);
            }
        }
    }

    /// <summary>
    /// リボンコントロールの共通部分
    /// </summary>
    public class ADXRibbonControl : Component, IRibbonControl
    {
        public ADXRibbonControl(IContainer container)
        {
            container.Add(this);
            Enabled = true;
        }

        public string Id { get; set; }

        public string Caption { get; set; }

        public bool Enabled { get; set; }

        public ADXRibbons Ribbons { get; set; }

        public Color ImageTransparentColor { get; set; }

        public List<ADXRibbonControl> Controls { get; } = new List<ADXRibbonControl>();
    }

    public class ADXRibbonTab : ADXRibbonControl
    {
        public ADXRibbonTab(IContainer container) : base(container)
        {
        }
    }

    public class ADXRibbonGroup : ADXRibbonControl
    {
        public ADXRibbonGroup(IContainer container) : base(container)
        {
        }
    }

    public class ADXRibbonButton : ADXRibbonControl
    {
        public ADXRibbonButton(IContainer container) : base(container)
        {
        }

        public event ADXRibbonOnAction_EventHandler OnClick;

        /// <summary>
        /// ImageList 内の画像の番号
        /// </summary>
        public int Image { get; set; }

        public ImageList ImageList { get; set; }

        public ADXRibbonXControlSize Size { get; set; }

        /// <summary>
        /// Office のリボンでボタンが押されたときと同じく OnClick を発生させる
        /// </summary>
        public void PerformClick()
        {
            if (Enabled && OnClick != null)
            {
                OnClick(this, this, false);
            }
        }
    }

    /// <summary>
    /// Excel アプリケーションのイベント
    /// </summary>
    public class ADXExcelAppEvents : Component
    {
        public ADXExcelAppEvents(IContainer container)
        {
            container.Add(this);
        }

        public event ADXHostActiveObject_EventHandler WorkbookOpen;

        internal void Connect(_Application excel)
        {
            excel.Application.WorkbookOpen += workbook =>
            {
                if (WorkbookOpen != null)
                {
                    WorkbookOpen(this, workbook);
                }
            };
        }
    }
}
