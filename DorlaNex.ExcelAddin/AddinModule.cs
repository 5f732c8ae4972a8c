/*
 * Excel COM add-in module that adds a ribbon tab whose buttons drive one workflow: open a
 * workbook, pick a Word template, edit or load a mapping between the two, then generate Word files
 * from the workbook rows. Shared state lives in two places. One is the _data mapping dataset,
 * whose first MappingFile row holds the workbook, template and output paths. The other is
 * Settings.Default, which LoadInitialUi partly clears at startup and on each workbook open. The
 * handlers chain into one another: picking a template can open the mapping window, and that window
 * or a loaded mapping file can start generation. Generation validates the data, asks for a
 * destination, then runs ReportingGenerator.Generate on a BackgroundWorker behind a non-modal
 * progress form, and the ribbon stays disabled until the completion handler re-enables it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AddinExpress.MSO;
using DorlaNex.Core;
using DorlaNex.ExcelAddin.Forms;
using DorlaNex.ExcelAddinLib;
using DorlaNex.Office;
using Microsoft.Office.Interop.Excel;
using log4net;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Application = System.Windows.Forms.Application;
using Path = System.IO.Path;
using Range = Microsoft.Office.Interop.Excel.Range;
using DorlaNex.ExcelAddin.Properties;

/***********************************************************
*                           CAUTION!                       *
*         DO NOT CHANGE THIS FILE MANUALLY!                *
*                                                          *
* All manual changes to this file will be lost when the    *
* project is compiled. If you absolutely need to modify    *
* it, use the Tools->Add-in Express->Synchronize Module    *
* command for Visual Studio to update the file.            *
***********************************************************/

namespace DorlaNex.ExcelAddin
{
    /// <summary>
    /// Fixed COM identity of the add-in class. AddinRegister and AddinUnregister register and
    /// remove it under these values, so changing either produces a different COM registration
    /// rather than updating the existing one.
    /// </summary>
    [
        Guid("C16FBA52-8F3C-499A-A74A-4D75EA6ED62A"),
        ProgId("DorlaNex.ExcelAddin.AddinModule")
    ]
    public class AddinModule : ADXAddinModule
    {
        #region delegates
        public delegate void AnonymousMethod();
        #endregion

        #region member variables
        /// <summary>
        /// Boxed Type.Missing, passed for every optional parameter of Workbooks.Open. COM interop
        /// treats it as an omitted argument, so Excel applies its own defaults and only the file
        /// name is supplied.
        /// </summary>
        private readonly object _typeMissing = Type.Missing;

        /// <summary>
        /// One logger for the whole module, named after the declaring type.
        /// </summary>
        private static readonly ILog _log =
            LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Folder of the first rolling file appender's log file, set once in the constructor. It is
        /// empty when no such appender is configured, and null if the lookup threw before assigning
        /// it. btnViewLog_OnClick and frmSettings both receive this value.
        /// </summary>
        private readonly string _logDir;

        /// <summary>
        /// Mapping dataset shared by every handler and handed to the validator, the generator and
        /// the mapping form. Only the first MappingFile row is used. It is created once and kept
        /// across workbook opens, and it is replaced only when an existing mapping file is loaded.
        /// </summary>
        private ExcelToWordMapping _data;

        /// <summary>
        /// Reader over the active workbook. It is rebuilt by each LoadInitialUi call that finds an
        /// active workbook, and created on demand in OpenMappingWindow if still null.
        /// </summary>
        private ExcelReader _excelReader;

        /// <summary>
        /// Generator of the current run, kept as a field so ProgressBarOnCanceled can set its
        /// cancel flag while the worker is running.
        /// </summary>
        private ReportingGenerator _generator;

        /// <summary>
        /// Non-modal progress form of the current run, fed by _worker_ProgressChanged and closed by
        /// the cancel and completion handlers.
        /// </summary>
        private frmProgressBar _progressBar;

        /// <summary>
        /// Worker of the most recent run. The finally block of SeiseiProcess checks IsBusy on it to
        /// decide whether to re-enable the ribbon now or leave that to GeneratorOnCompleted.
        /// </summary>
        private BackgroundWorker _worker;
        #endregion

        #region designer variables
        /// <summary>
        /// Source of the WorkbookOpen event wired in InitializeComponent, which re-runs
        /// LoadInitialUi for every workbook Excel opens, including those opened by this module's
        /// own handlers.
        /// </summary>
        private ADXExcelAppEvents adxExcelEvents;
        private ADXRibbonGroup adxRibbonGroup1;
        private ADXRibbonGroup adxRibbonGroup2;
        private ADXRibbonGroup adxRibbonGroup3;
        private ADXRibbonButton btnHelp;
        private ADXRibbonButton btnLoadExistingMapping;
        private ADXRibbonButton btnLoadWordTemplate;
        private ADXRibbonButton btnMapping;
        private ADXRibbonButton btnRegister;
        private ADXRibbonButton btnSeisei;
        private ADXRibbonButton btnSettings;
        private ADXRibbonButton btnViewLog;
        private FolderBrowserDialog folderBrowserDialog;
        /// <summary>
        /// Icons for the ribbon buttons, addressed by index; the key names are assigned in index
        /// order in InitializeComponent.
        /// </summary>
        private ImageList imageList;
        /// <summary>
        /// One open dialog reused for Excel workbooks, Word templates and mapping files. Each use
        /// sets Title and Filter first, and later prompts read its FileName, so they show whichever
        /// file was picked last.
        /// </summary>
        private OpenFileDialog openFileDialog;
        /// <summary>
        /// Save dialog for single-file output. Its filter is set once in InitializeComponent, and
        /// its FileName becomes the output path.
        /// </summary>
        private SaveFileDialog saveFileDialog;
        private ADXRibbonTab tabChouhyouKantanSakusei;
        private System.ComponentModel.IContainer components;
        #endregion

        /// <summary>
        /// Order matters here. InitializeComponent must create the ribbon buttons before
        /// LoadInitialUi attaches their click handlers, and the log folder is looked up before the
        /// first log line is written.
        /// </summary>
        public AddinModule()
        {
            Application.EnableVisualStyles();

            InitializeComponent();

            try
            {
                // Takes the first RollingFileAppender on the log4net root logger. FirstOrDefault
                // yields null when none is configured, and the next line turns that into an empty
                // folder.
                var appender =
                    ((Hierarchy) LogManager.GetRepository()).Root.Appenders
                        .OfType<RollingFileAppender>().FirstOrDefault();
                // Example: an appender writing C:\Logs\app.log gives C:\Logs.
                _logDir = appender != null ? Path.GetDirectoryName(appender.File) : string.Empty;
                _log.InfoFormat("ログファイルパス：{0}", _logDir);

                // 初期画面表示
                LoadInitialUi();

                // 登録チェック
                RegistrationCheck();
            }
            catch (Exception e)
            {
                // Errors are reported through ExceptionHandler instead of escaping, so the
                // constructor still completes; a failure in LoadInitialUi also skips the
                // registration check that follows it.
                ExceptionHandler.Handle(e);
            }
        }

        /// <summary>
        /// 利用登録チェックをし、未登録の場合自動で登録画面を表示する。
        /// </summary>
        private void RegistrationCheck()
        {
            // The form itself reports whether registration exists. It is shown modally only when
            // IsRegistered is false, so startup waits until the user closes it.
            var registerForm = new frmRegister();
            if (!registerForm.IsRegistered)
            {
                registerForm.ShowDialog();
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds one tab on the Excel workbook ribbon with three groups: template, mapping and
        /// generation buttons; mapping-file, log and settings buttons; and help and about buttons.
        /// Each Image value is an index into imageList, so reordering the image stream shifts every
        /// button's icon. Click handlers are attached in LoadInitialUi, not here; only WorkbookOpen
        /// is wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(AddinModule));
            tabChouhyouKantanSakusei = new ADXRibbonTab(components);
            adxRibbonGroup1 = new ADXRibbonGroup(components);
            btnLoadWordTemplate = new ADXRibbonButton(components);
            imageList = new ImageList(components);
            btnMapping = new ADXRibbonButton(components);
            btnSeisei = new ADXRibbonButton(components);
            adxRibbonGroup2 = new ADXRibbonGroup(components);
            btnLoadExistingMapping = new ADXRibbonButton(components);
            btnViewLog = new ADXRibbonButton(components);
            btnSettings = new ADXRibbonButton(components);
            adxRibbonGroup3 = new ADXRibbonGroup(components);
            btnHelp = new ADXRibbonButton(components);
            btnRegister = new ADXRibbonButton(components);
            adxExcelEvents = new ADXExcelAppEvents(components);
            openFileDialog = new OpenFileDialog();
            saveFileDialog = new SaveFileDialog();
            folderBrowserDialog = new FolderBrowserDialog();
            // 
            // tabChouhyouKantanSakusei
            // 
            tabChouhyouKantanSakusei.Caption = "帳票かんたん作成";
            tabChouhyouKantanSakusei.Controls.Add(adxRibbonGroup1);
            tabChouhyouKantanSakusei.Controls.Add(adxRibbonGroup2);
            tabChouhyouKantanSakusei.Controls.Add(adxRibbonGroup3);
            tabChouhyouKantanSakusei.Id = "adxRibbonTab_dd9623b0439446c09cc6ff87a28342f6";
            tabChouhyouKantanSakusei.Ribbons = ADXRibbons.msrExcelWorkbook;
            // 
            // adxRibbonGroup1
            // 
            adxRibbonGroup1.Controls.Add(btnLoadWordTemplate);
            adxRibbonGroup1.Controls.Add(btnMapping);
            adxRibbonGroup1.Controls.Add(btnSeisei);
            adxRibbonGroup1.Id = "adxRibbonGroup_f625923858d7451eb11a8ef7c67f8c53";
            adxRibbonGroup1.ImageTransparentColor = System.Drawing.Color.Transparent;
            adxRibbonGroup1.Ribbons = ADXRibbons.msrExcelWorkbook;
            // 
            // btnLoadWordTemplate
            // 
            btnLoadWordTemplate.Caption = "ワードの雛形を読み込む";
            btnLoadWordTemplate.Id = "adxRibbonButton_e615f689e67540aeb23acd5f5d20a5c7";
            btnLoadWordTemplate.Image = 11;
            btnLoadWordTemplate.ImageList = imageList;
            btnLoadWordTemplate.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnLoadWordTemplate.Ribbons = ADXRibbons.msrExcelWorkbook;
            btnLoadWordTemplate.Size = ADXRibbonXControlSize.Large;
            // 
            // imageList
            // 
            imageList.ImageStream = (ImageListStreamer) resources.GetObject("imageList.ImageStream");
            imageList.TransparentColor = System.Drawing.Color.Transparent;
            imageList.Images.SetKeyName(0, "112_UpArrowLong_Green_48x48_72.png");
            imageList.Images.SetKeyName(1, "327_Options_48x48_72.png");
            imageList.Images.SetKeyName(2, "Data_Schema.ico");
            imageList.Images.SetKeyName(3, "excel.gif");
            imageList.Images.SetKeyName(4, "ExcelIcon.png");
            imageList.Images.SetKeyName(5, "Notepad_32x32.png");
            imageList.Images.SetKeyName(6, "otheroptions.ico");
            imageList.Images.SetKeyName(7, "ReduceSize.png");
            imageList.Images.SetKeyName(8, "saveHS.png");
            imageList.Images.SetKeyName(9, "textdoc.ico");
            imageList.Images.SetKeyName(10, "Web_XSLT.ico");
            imageList.Images.SetKeyName(11, "word1.PNG");
            imageList.Images.SetKeyName(12, "XSDSchema_GraphLeftToRight.png");
            imageList.Images.SetKeyName(13, "folder.png");
            imageList.Images.SetKeyName(14, "dialog-information-4.png");
            imageList.Images.SetKeyName(15, "help.png");
            imageList.Images.SetKeyName(16, "dialog-information-3.png");
            // 
            // btnMapping
            // 
            btnMapping.Caption = "マッピング";
            btnMapping.Id = "adxRibbonButton_b18157a626d04c668f322bd90244e88f";
            btnMapping.Image = 10;
            btnMapping.ImageList = imageList;
            btnMapping.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnMapping.Ribbons = ADXRibbons.msrExcelWorkbook;
            btnMapping.Size = ADXRibbonXControlSize.Large;
            // 
            // btnSeisei
            // 
            btnSeisei.Caption = "生成する";
            btnSeisei.Id = "adxRibbonButton_0ae60b6c67044947933d40f6517a0566";
            btnSeisei.Image = 0;
            btnSeisei.ImageList = imageList;
            btnSeisei.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnSeisei.Ribbons = ADXRibbons.msrExcelWorkbook;
            btnSeisei.Size = ADXRibbonXControlSize.Large;
            // 
            // adxRibbonGroup2
            // 
            adxRibbonGroup2.Controls.Add(btnLoadExistingMapping);
            adxRibbonGroup2.Controls.Add(btnViewLog);
            adxRibbonGroup2.Controls.Add(btnSettings);
            adxRibbonGroup2.Id = "adxRibbonGroup_e9424f7cee524250b9ed7621cb738b21";
            adxRibbonGroup2.ImageTransparentColor = System.Drawing.Color.Transparent;
            adxRibbonGroup2.Ribbons = ADXRibbons.msrExcelWorkbook;
            // 
            // btnLoadExistingMapping
            // 
            btnLoadExistingMapping.Caption = "既存のマッピングを読み込む";
            btnLoadExistingMapping.Id = "adxRibbonButton_3f04b27c7ed64786a300746199191f78";
            btnLoadExistingMapping.Image = 13;
            btnLoadExistingMapping.ImageList = imageList;
            btnLoadExistingMapping.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnLoadExistingMapping.Ribbons = ADXRibbons.msrExcelWorkbook;
            // 
            // btnViewLog
            // 
            btnViewLog.Caption = "ログを表示";
            btnViewLog.Id = "adxRibbonButton_9a27d645dc6640638c3fd970f08a70ae";
            btnViewLog.Image = 5;
            btnViewLog.ImageList = imageList;
            btnViewLog.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnViewLog.Ribbons = ADXRibbons.msrExcelWorkbook;
            // 
            // btnSettings
            // 
            btnSettings.Caption = "設定";
            btnSettings.Id = "adxRibbonButton_142869aaf7f54fe08cc3d7ca21d64ae3";
            btnSettings.Image = 6;
            btnSettings.ImageList = imageList;
            btnSettings.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnSettings.Ribbons = ADXRibbons.msrExcelWorkbook;
            // 
            // adxRibbonGroup3
            // 
            adxRibbonGroup3.Controls.Add(btnHelp);
            adxRibbonGroup3.Controls.Add(btnRegister);
            adxRibbonGroup3.Id = "adxRibbonGroup_d1a3942f583e4c4e847ce66a39bf115a";
            adxRibbonGroup3.ImageTransparentColor = System.Drawing.Color.Transparent;
            adxRibbonGroup3.Ribbons = ADXRibbons.msrExcelWorkbook;
            // 
            // btnHelp
            // 
            btnHelp.Caption = "ヘルプ";
            btnHelp.Id = "adxRibbonButton_07d4877b398844d282ef6b1bbca9cbd9";
            btnHelp.Image = 15;
            btnHelp.ImageList = imageList;
            btnHelp.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnHelp.Ribbons = ADXRibbons.msrExcelWorkbook;
            btnHelp.Size = ADXRibbonXControlSize.Large;
            // 
            // btnRegister
            // 
            btnRegister.Caption = "このソフトについて";
            btnRegister.Id = "adxRibbonButton_4d1ee1decaf74c44b0d510c22a77772d";
            btnRegister.Image = 16;
            btnRegister.ImageList = imageList;
            btnRegister.ImageTransparentColor = System.Drawing.Color.Transparent;
            btnRegister.Ribbons = ADXRibbons.msrExcelWorkbook;
            btnRegister.Size = ADXRibbonXControlSize.Large;
            // 
            // adxExcelEvents
            // 
            adxExcelEvents.WorkbookOpen += new ADXHostActiveObject_EventHandler(adxExcelEvents_WorkbookOpen);
            // 
            // saveFileDialog
            // 
            saveFileDialog.Filter = "Wordファイル(*.docx)|*.docx|すべてのファイル(*.*)|*.*";
            // 
            // AddinModule
            // 
            AddinName = "DorlaNex.ExcelAddin";
            SupportedApps = ADXOfficeHostApp.ohaExcel;
        }

        #endregion

        #region Add-in Express automatic code

        // Required by Add-in Express - do not modify
        // the methods within this region

        public override System.ComponentModel.IContainer GetContainer()
        {
            // Creates the container lazily, so Add-in Express always receives a non-null container
            // even before InitializeComponent has run.
            if (components == null)
                components = new System.ComponentModel.Container();
            return components;
        }

        [ComRegisterFunction()]
        public static void AddinRegister(System.Type t)
        {
            // Invoked during COM registration of the assembly with this type, and hands it to
            // Add-in Express's own registration.
            ADXAddinModule.ADXRegister(t);
        }

        [ComUnregisterFunction()]
        public static void AddinUnregister(System.Type t)
        {
            // Counterpart of AddinRegister, invoked when the assembly is unregistered from COM.
            ADXAddinModule.ADXUnregister(t);
        }

        public override void UninstallControls()
        {
            base.UninstallControls();
        }

        #endregion

        /// <summary>
        /// Typed access to the running module; the as-cast yields null when the current Add-in
        /// Express instance is not an AddinModule.
        /// </summary>
        public static AddinModule CurrentInstance
        {
            get { return ADXAddinModule.CurrentInstance as AddinModule; }
        }

        /// <summary>
        /// Excel本体のAPIへアクセスする手段を取得
        /// </summary>
        public _Application ExcelApp
        {
            // Null when the host is not Excel; LoadInitialUi tests for that case.
            get { return HostApplication as _Application; }
        }

        /// <summary>
        /// Excel WorkBook オープンイベント。Excelファイルが開かれると必ず実行される。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="hostObj"></param>
        private void adxExcelEvents_WorkbookOpen(object sender,
                                                 object hostObj)
        {
            // Each opened workbook gets a fresh ExcelReader and the session paths are reset, so a
            // template chosen for the previous workbook is not carried over. _data itself is kept.
            LoadInitialUi();
        }

        /// <summary>
        /// Used by the mapping, template and existing-mapping handlers to decide whether to offer
        /// opening a workbook first.
        /// </summary>
        private bool ExcelFileLoaded()
        {
            // No workbook open, or one that has never been saved (empty Path), counts as not loaded.
            if (ExcelApp.ActiveWorkbook == null || string.IsNullOrEmpty(ExcelApp.ActiveWorkbook.Path))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 個人設定で継続して値を保持することが出来ない値を初期化する。
        /// この値がXMLファイルやDBに保存してはならない。実行時のみのもの。
        /// 設定欄に値が存在する場合、setterを経由して、必ずnull値で上書かれなければならない。
        /// </summary>
        public void LoadInitialUi()
        {
            // Removing before adding keeps exactly one subscription per button. This method runs
            // at startup and again on every workbook open, and without the removal one click would
            // run the action once per earlier call.
            btnLoadWordTemplate.OnClick -= btnLoadWordTemplate_OnClick;
            btnLoadWordTemplate.OnClick += btnLoadWordTemplate_OnClick;

            btnLoadExistingMapping.OnClick -= btnLoadExistingMapping_OnClick;
            btnLoadExistingMapping.OnClick += btnLoadExistingMapping_OnClick;

            btnMapping.OnClick -= btnMapping_OnClick;
            btnMapping.OnClick += btnMapping_OnClick;

            btnSeisei.OnClick -= btnSeisei_OnClick;
            btnSeisei.OnClick += btnSeisei_OnClick;

            btnSettings.OnClick -= btnSettings_OnClick;
            btnSettings.OnClick += btnSettings_OnClick;

            btnViewLog.OnClick -= btnViewLog_OnClick;
            btnViewLog.OnClick += btnViewLog_OnClick;

            btnHelp.OnClick -= btnHelp_OnClick;
            btnHelp.OnClick += btnHelp_OnClick;

            btnRegister.OnClick -= btnRegister_OnClick;
            btnRegister.OnClick += btnRegister_OnClick;

            // 読み込んだWordの雛形ファイル
            Settings.Default.WordDocTemplatePath = string.Empty;

            // 読み込んだExcelから読み込んだ全てのデータ
            if (_data == null)
            {
                // Created only on the first call; later calls keep the existing dataset, so
                // mapping rows survive opening another workbook.
                _data = new ExcelToWordMapping();
            }

            // 新しいExcelファイルを読み込んだ際は、新しいExcelReaderインスタンスを生成する。
            _log.Info("ExcelReaderを読み込んでいます。");
            // With no Excel host, the reader is left as it was and only the mapping file path
            // below is cleared.
            if (ExcelApp != null)
            {
                // Returning here leaves ExcelFilePath, _excelReader and MappingDataFilePath at
                // their previous values, while WordDocTemplatePath has already been cleared above.
                if (ExcelApp.Application.ActiveWorkbook == null)
                {
                    _log.Info("ActiveWorkbookはnull値を返しました。");
                    return;
                }

                // The reader is bound to this workbook and to the column scan limit from settings.
                // A changed MaxScanColumnNumber applies only to readers built after the change.
                _excelReader = new ExcelReader(ExcelApp.Application.ActiveWorkbook,
                                               Settings.Default.MaxScanColumnNumber);

                // もしExcelファイルが開かれていたら、ファイル名を取得し、アプリケーション設定に保存しておく。
                Settings.Default.ExcelFilePath = ExcelApp.Application.ActiveWorkbook.FullName;
            }

            // Once this is empty, SeiseiProcess stops writing _data back to disk, because it saves
            // XML only when this path is non-empty; loading a mapping file sets it again.
            Settings.Default.MappingDataFilePath = string.Empty;
        }


        /// <summary>
        /// アドインの情報を表示する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void btnRegister_OnClick(object sender,
                                         IRibbonControl control,
                                         bool pressed)
        {
            // Shown modally and disposed right after, so each click builds a fresh form.
            var frmRegister = new frmRegister();
            frmRegister.ShowDialog();
            frmRegister.Dispose();
        }

        /// <summary>
        /// ヘルプを表示する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void btnHelp_OnClick(object sender,
                                     IRibbonControl control,
                                     bool pressed)
        {
            // The PDF is embedded in the assembly, and its manifest name below must match the
            // resource's name exactly. It is copied to %APPDATA%\<AppNameEigo>\Help\Help.pdf in
            // the user's roaming profile, and FileMode.Create overwrites any earlier copy on every
            // click.
            const string fileName = "Help.pdf";
            const string embeddedFile = "DorlaNex.ExcelAddin.Help." + fileName;
            var filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                                        Settings.Default.AppNameEigo,
                                        "Help",
                                        fileName);

            // ディレクトリがなかったら作る
            if (!Directory.Exists(Path.GetDirectoryName(filePath)))
            {
                // CreateDirectory also creates missing parent folders, such as the AppNameEigo
                // folder on first use.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            }

            // ファイルが存在したら上書き
            using (Stream stream = new FileStream(filePath, FileMode.Create))
            {
                // 埋め込みリソースからストリームを取得
                var assembly = Assembly.GetExecutingAssembly();
                // 使い方のPDFファイルをリソース化
                assembly.GetManifestResourceStream(embeddedFile)
                    .CopyTo(stream);
            }

            // ビューワーで表示する
            Process.Start(filePath);
        }

        /// <summary>
        /// ログを表示する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void btnViewLog_OnClick(object sender,
                                        IRibbonControl control,
                                        bool pressed)
        {
            // An empty or null _logDir, as when no rolling file appender was found, also fails
            // this check, so the user gets the missing-folder message instead of an exception.
            if (!Directory.Exists(_logDir))
            {
                MessageBox.Show(string.Format("ログディレクトリ「{0}」は存在しません。", _logDir),
                                Settings.Default.AppName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }
            var dirInfo = new DirectoryInfo(_logDir);
            // The newest file by last write time is looked up only to confirm that the folder
            // holds at least one file; FirstOrDefault gives null for an empty folder. The folder
            // itself, not this file, is then opened in the shell.
            var fileInfo = dirInfo.GetFiles().OrderByDescending(f => f.LastWriteTime).FirstOrDefault();
            if (fileInfo == null)
            {
                MessageBox.Show(string.Format("「{0}」にはログファイルが存在しません。",
                                              _logDir),
                                Settings.Default.AppName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Warning);
                return;
            }

            // ビューワーで表示する
            Process.Start(_logDir);
        }

        /// <summary>
        /// 設定ウィンドウを開く
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void btnSettings_OnClick(object sender,
                                         IRibbonControl control,
                                         bool pressed)
        {
            // The settings form receives the log folder found at startup.
            var frmSettings = new frmSettings(_logDir);
            frmSettings.ShowDialog();
            frmSettings.Dispose();
        }

        /// <summary>
        /// 入力をチェックする。
        /// </summary>
        /// <returns></returns>
        private bool ValidateEntry()
        {
            // The validator gets the shared mapping and the current reader. ValidateData returns
            // one of three levels and fills messageList with the lines to show.
            var validator = new DataValidator(_data, _excelReader);

            List<string> messageList;
            var result = validator.ValidateData(out messageList);

            // Stays false unless a case sets it, so any result outside the three handled values
            // also blocks generation.
            var retValue = false;
            var messageBuilder = new StringBuilder();
            switch (result)
            {
                case DataValidationResult.Good:
                    retValue = true;
                    break;

                // Warnings only. The messages are framed by a header line and a closing question,
                // so two messages give four lines, and generation proceeds only on Yes.
                case DataValidationResult.Ok:
                    messageBuilder.AppendLine("警告：以下の訂正すべき箇所がありますが、連絡票の生成は続行可能です。");
                    foreach (var message in messageList)
                    {
                        messageBuilder.AppendLine(message);
                    }
                    messageBuilder.AppendLine("続行しますか？");

                    var dialogResult =
                        MessageBox.Show(messageBuilder.ToString(),
                                        Settings.Default.AppName,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question);

                    if (dialogResult == DialogResult.Yes)
                    {
                        retValue = true;
                    }
                    break;

                // Errors: the same list is shown with an OK button only, and false is returned
                // whatever the user clicks.
                case DataValidationResult.NotGood:
                    messageBuilder.AppendLine("エラー：以下の訂正すべき箇所があります。連絡票の生成は続行不可能です。");
                    foreach (var message in messageList)
                    {
                        messageBuilder.AppendLine(message);
                    }

                    MessageBox.Show(messageBuilder.ToString(),
                                    Settings.Default.AppName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    break;
            }

            return retValue;
        }

        /// <summary>
        /// 帳票を生成する処理
        /// </summary>
        private void SeiseiProcess()
        {
            // Steps run in a fixed order: validate, choose and store the destination, disable the
            // ribbon, ensure the folder exists, set up the generator and the optional row range,
            // show progress, then start the worker. Every return before the worker starts passes
            // through the finally block, which re-enables the ribbon.
            try
            {
                // 入力チェック
                if (!ValidateEntry())
                {
                    // Validation failed or the user declined the warnings; nothing has been
                    // disabled yet.
                    return;
                }

                // 生成先ファイルパス、又は生成先フォルダパスの指定
                if (Settings.Default.WriteOutToOneFile)
                {
                    saveFileDialog.Title = "名前をつけて連絡票の生成ファイルの保存";
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        if (_data.MappingFile.Count > 0)
                        {
                            _data.MappingFile[0].WriteOutFilePath = saveFileDialog.FileName;
                            // AcceptChanges commits the edited row in the dataset before WriteXml
                            // saves the whole mapping.
                            _data.AcceptChanges();
                            // マッピングファイルがない（未保存、又は新しいブックを開いた）場合は書き込まない
                            if (!string.IsNullOrEmpty(Settings.Default.MappingDataFilePath))
                            {
                                _data.WriteXml(Settings.Default.MappingDataFilePath);
                            }
                        }

                        // Compares the chosen output path with the template path in settings using
                        // case-sensitive ordinal string equality.
                        if (Settings.Default.WordDocTemplatePath == saveFileDialog.FileName)
                        {
                            MessageBox.Show("Wordの雛形ファイルは書き出しファイルとして上書きはできません。他のファイル名を指定してください。",
                                            Settings.Default.AppName,
                                            MessageBoxButtons.OK,
                                            MessageBoxIcon.Error);
                            // Rejected before the ribbon is disabled, so the user can start
                            // generation again right away.
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // Reopens the folder browser at the last output folder while that folder still
                    // exists; otherwise the dialog keeps its own starting folder.
                    if (_data.MappingFile.Count > 0 && !string.IsNullOrEmpty(_data.MappingFile[0].OutputDirPath) &&
                        Directory.Exists(_data.MappingFile[0].OutputDirPath))
                    {
                        folderBrowserDialog.SelectedPath = _data.MappingFile[0].OutputDirPath;
                    }

                    if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                    {
                        _data.MappingFile[0].OutputDirPath = folderBrowserDialog.SelectedPath;
                        // Mirrored into settings as well; Settings.Save in GeneratorOnCompleted
                        // persists it after a successful run.
                        Settings.Default.OutputDirectory =
                            folderBrowserDialog.SelectedPath;
                        _data.AcceptChanges();
                        if (!string.IsNullOrEmpty(Settings.Default.MappingDataFilePath))
                        {
                            _data.WriteXml(Settings.Default.MappingDataFilePath);
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // If anything throws between here and the worker start, the finally block
                // re-enables the ribbon, because _worker is then null or idle.
                EnableDisableUi(false);

                // Example: in single-file mode, a WriteOutFilePath of C:\Out\report.docx gives the
                // folder C:\Out; in folder mode the destination is the OutputDirPath chosen above.
                var destPath = Settings.Default.WriteOutToOneFile
                                    ? Path.GetDirectoryName(_data.MappingFile[0].WriteOutFilePath)
                                    : _data.MappingFile[0].OutputDirPath;
                // CreateDirectory builds the whole missing chain, so a chosen folder that was
                // removed in the meantime is recreated.
                if (!Directory.Exists(destPath))
                {
                    Directory.CreateDirectory(destPath);
                }

                // 通常は所属データ以下の行すべてが対象だが、
                // 行選択での生成もできるようにするためのコードを追加。
                _generator = new ReportingGenerator(_data, _excelReader);

                // Selection is a Range only when cells are selected; for a shape or chart the
                // as-cast gives null and the row question is skipped.
                var selectedRange = ExcelApp.Selection as Range;
                // Whole rows are detected by comparing addresses. Selecting rows 5 to 7 gives
                // $5:$7 for both the selection and its EntireRow, while A5:C7 gives $A$5:$C$7
                // against $5:$7 and fails the test.
                if (selectedRange != null && selectedRange.Rows.Count > 0 &&
                    selectedRange.get_Address() == selectedRange.EntireRow.get_Address())
                {
                    var dialogResult =
                        MessageBox.Show("行全体が選択されています。選択された行のみのデータを生成しますか？",
                                        Settings.Default.AppName,
                                        MessageBoxButtons.YesNoCancel,
                                        MessageBoxIcon.Question);
                    // No leaves the generator's own row range in place; Cancel re-enables the
                    // ribbon and stops before the worker starts.
                    switch (dialogResult)
                    {
                        case DialogResult.Cancel:
                            EnableDisableUi(true);
                            return;

                        case DialogResult.Yes:
                            _generator.StartingRow = selectedRange.Row;
                            // Inclusive range: a selection starting at row 5 with 3 rows sets rows
                            // 5 to 7, since 5 + 3 − 1 = 7.
                            _generator.EndingRow = selectedRange.Row + selectedRange.Rows.Count - 1;
                            break;
                    }
                }

                // Shown non-modally so this method can return while Excel's UI thread keeps
                // handling the worker's progress and completion events. Removing the handler
                // before adding it keeps a single Canceled subscription on the new form.
                _progressBar = new frmProgressBar(_generator.MaxDataPoints);
                _progressBar.Canceled -= ProgressBarOnCanceled;
                _progressBar.Canceled += ProgressBarOnCanceled;
                _progressBar.Show();

                // Generatorへ引き渡し
                _generator.OutputDirPath = destPath;
                // Output options are copied from settings onto the generator before RunWorkerAsync
                // starts Generate.
                _generator.OverwriteExistingFiles = Settings.Default.OverwriteExistingFiles;
                _generator.WriteOutToOneFile = Settings.Default.WriteOutToOneFile;
                _generator.ConvertToZenkaku = Settings.Default.ConvertToZenkaku;
                _generator.ProtectPassword = Settings.Default.ProtectionPassword;
                _generator.AssignSequentialNumber = Settings.Default.AssignSequentialNumber;
                _generator.AssignRowIndexNumber = Settings.Default.AssignRowIndexNumber;

                // A new worker is created for each run. Generate runs as DoWork on a pool thread,
                // and ProgressChanged and RunWorkerCompleted come back on the thread that called
                // RunWorkerAsync, which lets those handlers touch the ribbon and forms.
                // Cancellation goes through the generator's CancelRequested flag, not CancelAsync.
                _worker = new BackgroundWorker();
                _worker.RunWorkerCompleted += GeneratorOnCompleted;
                _worker.DoWork += _generator.Generate;
                _worker.ProgressChanged += _worker_ProgressChanged;
                _worker.WorkerSupportsCancellation = true;
                _worker.WorkerReportsProgress = true;
                // Returns at once with IsBusy already true, so the finally block below leaves the
                // ribbon disabled for GeneratorOnCompleted to restore.
                _worker.RunWorkerAsync();
            }
            catch (Exception e)
            {
                // Setup errors are reported here; errors thrown inside Generate arrive instead in
                // GeneratorOnCompleted through the Error property.
                ExceptionHandler.Handle(e);
            }
            finally
            {
                // 生成処理の実行中はボタンを使用不可のままにし、完了時に GeneratorOnCompleted で戻す
                if (_worker == null || !_worker.IsBusy)
                {
                    EnableDisableUi(true);
                }
            }
        }

        /// <summary>
        /// 帳票生成処理の進捗イベント
        /// this._progressbar.Show();を実行しているスレッドを止めずにイベントを捌くようにする為に
        /// このロジックにしている。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _worker_ProgressChanged(
            object sender,
            ProgressChangedEventArgs e)
        {
            // Every progress report must carry a non-null user state, because ToString is called
            // on it for the status text.
            if (_progressBar != null)
            {
                _progressBar.StatusChanged(e.UserState.ToString(), e.ProgressPercentage);
                _progressBar.BringToFront();
                // DoEvents processes pending window messages so the progress form repaints and its
                // cancel button responds between reports.
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 帳票ファイルの生成が完了した際に実行されるメソッド
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="runWorkerCompletedEventArgs"></param>
        private void GeneratorOnCompleted(object sender,
                                          RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            // The progress form is closed and the ribbon re-enabled before any message box,
            // whatever way the run ended.
            if (_progressBar != null)
            {
                _progressBar.Close();
                _progressBar.Dispose();
            }
            EnableDisableUi(true);

            // The checks run in this order because reading Result throws when Error is set or the
            // run was cancelled, so both must be handled before Result is touched.
            if (runWorkerCompletedEventArgs.Error != null)
            {
                // The exception's full text, stack trace included, is shown to the user.
                MessageBox.Show(runWorkerCompletedEventArgs.Error.ToString(),
                                Settings.Default.AppName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }

            if (runWorkerCompletedEventArgs.Cancelled)
            {
                MessageBox.Show("生成プロセスがキャンセルされました。",
                                Settings.Default.AppName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                return;
            }

            // A null Result shows nothing. Otherwise Result is an anonymous object whose Text
            // property holds the message and whose Result property holds the success flag, both
            // read by name through GetValueFromAnonymousType.
            if (runWorkerCompletedEventArgs.Result != null)
            {
                //「処理が完了し～」のメッセージは必ず表示
                var messageText = runWorkerCompletedEventArgs.Result.GetValueFromAnonymousType<string>("Text");
                var result = runWorkerCompletedEventArgs.Result.GetValueFromAnonymousType<bool>("Result");
                if (result)
                {
                    MessageBox.Show(messageText,
                                    Settings.Default.AppName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Information);

                    // 生成先のフォルダパスを取得
                    string createPath;
                    // Same folder choice as destPath in SeiseiProcess, rebuilt from the mapping
                    // row.
                    if (Settings.Default.WriteOutToOneFile)
                    {
                        createPath = Path.GetDirectoryName(_data.MappingFile[0].WriteOutFilePath);
                    }
                    else
                    {
                        createPath = _data.MappingFile[0].OutputDirPath;
                    }

                    // The template from the mapping row is written back into settings, and Save
                    // persists all settings, including the output folder stored by SeiseiProcess.
                    Settings.Default.WordDocTemplatePath = _data.MappingFile[0].WordTemplateFilePath;
                    Settings.Default.Save();

                    var dialogResult =
                            MessageBox.Show(
                                string.Format(
                                    "帳票は{0}以下のディレクトリに生成されました。\r\nディレクトリを開きますか？",
                                    createPath),
                                Settings.Default.AppName,
                                MessageBoxButtons.YesNo,
                                MessageBoxIcon.Question);
                    if (dialogResult == DialogResult.Yes)
                    {
                        // ディレクトリを表示
                        Process.Start(createPath);
                    }
                }
                else
                {
                    MessageBox.Show(messageText,
                                    Settings.Default.AppName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// 生成先の出力設定を行い次第、帳票を生成する
        /// </summary>
        /// <param name="sender">呼び出し元オブジェクト</param>
        /// <param name="control">リボンコントロール</param>
        /// <param name="pressed"></param>
        private void btnSeisei_OnClick(object sender,
                                       IRibbonControl control,
                                       bool pressed)
        {
            // Ribbon entry point. Validation and dialogs all live in SeiseiProcess, which
            // OpenMappingWindow and the mapping-file handler also call.
            SeiseiProcess();
        }

        /// <summary>
        /// 生成処理のキャンセルイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        private void ProgressBarOnCanceled(object sender,
                                           EventArgs eventArgs)
        {
            // The form closes at once and the generator's flag is set. The worker is not stopped
            // here, and GeneratorOnCompleted runs when Generate returns.
            _progressBar.Close();
            _generator.CancelRequested = true;
        }

        /// <summary>
        /// 処理を実行中はすべてのボタンを使用不可にする
        /// </summary>
        /// <param name="enable"></param>
        private void EnableDisableUi(bool enable)
        {
            // Only these six buttons are toggled, so btnHelp and btnRegister stay usable during a
            // run.
            btnLoadWordTemplate.Enabled = enable;
            btnMapping.Enabled = enable;
            btnSeisei.Enabled = enable;
            btnLoadExistingMapping.Enabled = enable;
            btnViewLog.Enabled = enable;
            btnSettings.Enabled = enable;
        }

        /// <summary>
        /// マッピングボタンをクリックしたときの処理。
        /// マッピング画面を開く前にExcelファイルとWordの雛形が読み込まれているか確認する。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void btnMapping_OnClick(object sender,
                                        IRibbonControl control,
                                        bool pressed)
        {
            // Excelファイルが読み込まれているかどうか確認する
            if (!ExcelFileLoaded())
            {
                // With no saved workbook, the user may open one. Opening it raises WorkbookOpen,
                // whose LoadInitialUi clears the template path, so the template check after the
                // open sees an empty path.
                var promptResult =
                    MessageBox.Show("Excelファイルが読み込まれていません。読み込みますか？",
                                    Settings.Default.AppName,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question);
                // No ends the handler without opening anything.
                if (promptResult != DialogResult.Yes)
                {
                    return;
                }

                openFileDialog.Title = "Excelデータファイル選択";
                openFileDialog.Filter = "Excelファイル(*.xls;*.xlsx)|*.xls;*.xlsx";
                var dialogResult = openFileDialog.ShowDialog();
                // If the dialog is cancelled, control falls through to OpenMappingWindow at the
                // end, which runs its own template check.
                if (dialogResult == DialogResult.OK)
                {
                    ExcelApp.Workbooks.Open(openFileDialog.FileName,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing,
                                            _typeMissing);

                    if (string.IsNullOrEmpty(Settings.Default.WordDocTemplatePath))
                    {
                        promptResult = MessageBox.Show("ワードの雛形が選択されていません。ワードの雛形を選択しますか？",
                                                       Settings.Default.AppName,
                                                       MessageBoxButtons.YesNo,
                                                       MessageBoxIcon.Question);

                        if (promptResult != DialogResult.Yes)
                        {
                            return;
                        }

                        // A template needs picking only when there is no mapping row or the row
                        // names none. If the row already names one, control falls through and
                        // opens the mapping window.
                        if (_data.MappingFile.Count == 0 || string.IsNullOrEmpty(_data.MappingFile[0].WordTemplateFilePath))
                        {
                            if (!LoadWordTemplate())
                            {
                                return;
                            }
                            // openFileDialog.FileName now holds the template just picked, since
                            // LoadWordTemplate reused the dialog after the workbook choice.
                            promptResult =
                                MessageBox.Show(
                                    string.Format(
                                        "Wordの雛形「{0}」を指定しました。マッピング画面を表示しますか？",
                                        openFileDialog.FileName),
                                    Settings.Default.AppName,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question);
                            if (promptResult == DialogResult.Yes)
                            {
                                OpenMappingWindow();
                            }
                            return;
                        }
                    }
                }
            }
            else if (string.IsNullOrEmpty(Settings.Default.WordDocTemplatePath))
            {
                // The workbook is already saved but settings hold no template: the same prompt as
                // the branch above, without opening a workbook first.
                var promptResult = MessageBox.Show("ワードの雛形が選択されていません。ワードの雛形を選択しますか？",
                                                   Settings.Default.AppName,
                                                   MessageBoxButtons.YesNo,
                                                   MessageBoxIcon.Question);

                if (promptResult != DialogResult.Yes)
                {
                    return;
                }

                if (_data.MappingFile.Count == 0 || string.IsNullOrEmpty(_data.MappingFile[0].WordTemplateFilePath))
                {
                    if (!LoadWordTemplate())
                    {
                        return;
                    }
                    promptResult =
                        MessageBox.Show(
                            string.Format(
                                "Wordの雛形「{0}」を指定しました。マッピング画面を表示しますか？",
                                openFileDialog.FileName),
                            Settings.Default.AppName,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);
                    if (promptResult == DialogResult.Yes)
                    {
                        OpenMappingWindow();
                    }
                    return;
                }
            }

            // Reached when both workbook and template are set, when the mapping row already names
            // a template, or when the workbook dialog was cancelled.
            OpenMappingWindow();
        }

        /// <summary>
        /// マッピング用の画面を開く。リボン「マッピング」ボタンのイベント処理から呼ばれる。
        /// </summary>
        private void OpenMappingWindow()
        {
            try
            {
                // The template check is repeated here because this method is also called from the
                // template flow. On Yes, with no template in the mapping row, a template is loaded
                // and the method returns without opening the window; with one in the row it
                // continues.
                if (string.IsNullOrEmpty(Settings.Default.WordDocTemplatePath))
                {
                    var result =
                        MessageBox.Show(
                            "ワードの雛形が選択されていません。ワードの雛形を選択しますか？",
                            Settings.Default.AppName, MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        if (_data.MappingFile.Count == 0 || string.IsNullOrEmpty(_data.MappingFile[0].WordTemplateFilePath))
                        {
                            LoadWordTemplate();
                            return;
                        }
                    }
                    else
                    {
                        return;
                    }
                }

                // マッピング用データを取得する
                var sheetList = ExcelApp.Sheets.OfType<Worksheet>().Select(sheet => sheet.Name).ToList();

                // The sheet list holds worksheet names only, because OfType<Worksheet> skips chart
                // sheets. The reader is built here if LoadInitialUi never found an active
                // workbook.
                if (_excelReader == null)
                {
                    _excelReader = new ExcelReader(ExcelApp.Application.ActiveWorkbook,
                                                   Settings.Default.MaxScanColumnNumber);
                    Settings.Default.ExcelFilePath = ExcelApp.Application.ActiveWorkbook.FullName;
                }

                // マッピング画面を開く
                var frmMapping = new frmMapping(_excelReader, sheetList, _data);
                // The mapping form receives the same _data instance that SeiseiProcess later
                // reads.
                frmMapping.ShowDialog();
                // The form is disposed before DoSeisei is read below, so that flag must stay
                // readable after disposal.
                frmMapping.Dispose();

                // 生成処理をする
                if (frmMapping.DoSeisei)
                {
                    SeiseiProcess();
                }
            }
            catch (Exception e)
            {
                // Failures while opening the window or generating from it are reported here, not
                // thrown to the ribbon.
                ExceptionHandler.Handle(e);
            }
        }

        /// <summary>
        /// Wordの雛形を読み込むボタンをクリックした際に実行される処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void btnLoadWordTemplate_OnClick(object sender,
                                                 IRibbonControl control,
                                                 bool pressed)
        {
            try
            {
                // loaded stays false when the user declines to open a workbook, so nothing more
                // happens. It becomes true only when LoadWordTemplate reports a confirmed dialog.
                var loaded = false;
                if (!ExcelFileLoaded())
                {
                    var result =
                        MessageBox.Show("Excelファイルが読み込まれていません。読み込みますか？",
                                        Settings.Default.AppName,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question);

                    if (result == DialogResult.Yes)
                    {
                        openFileDialog.Title = "Excelデータファイル選択";
                        openFileDialog.Filter = "Excelファイル(*.xls;*.xlsx)|*.xls;*.xlsx";
                        var dialogResult = openFileDialog.ShowDialog();
                        if (dialogResult == DialogResult.OK)
                        {
                            ExcelApp.Workbooks.Open(openFileDialog.FileName,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing,
                                                    _typeMissing);
                            MessageBox.Show(
                                string.Format(
                                    "Excelデータファイル「{0}」を読み込みました。Wordの雛形を読み込みます。",
                                    openFileDialog.FileName),
                                Settings.Default.AppName,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                            // The template is picked after the workbook opens, because the open
                            // runs LoadInitialUi through WorkbookOpen, which clears any template
                            // path set before it.
                            loaded = LoadWordTemplate();
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // A workbook is already open, so the template dialog is shown directly.
                    loaded = LoadWordTemplate();
                }

                // FileName here is the template path, since LoadWordTemplate was the last to use
                // the shared dialog.
                if (loaded && !string.IsNullOrEmpty(openFileDialog.FileName))
                {
                    var result =
                        MessageBox.Show(
                            string.Format(
                                "Wordの雛形「{0}」を指定しました。マッピング画面を表示しますか？",
                                openFileDialog.FileName),
                            Settings.Default.AppName,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);
                    if (result == DialogResult.Yes)
                    {
                        OpenMappingWindow();
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e);
            }
        }

        /// <summary>
        /// Wordの雛形を読み込む。
        /// </summary>

        private bool LoadWordTemplate()
        {
            try
            {
                // Returns true whenever the dialog is confirmed, even if the file is then not
                // found. The path is stored in settings and in the mapping row only when the file
                // exists.
                openFileDialog.Title = "連絡表テンプレート選択";
                openFileDialog.Filter = "Word文書ファイル(*.doc;*.docx)|*.doc;*.docx";
                var dialogResult = openFileDialog.ShowDialog();
                if (dialogResult == DialogResult.OK)
                {
                    if (File.Exists(openFileDialog.FileName))
                    {
                        // アプリケーション設定にパスを保存
                        Settings.Default.WordDocTemplatePath = openFileDialog.FileName;

                        // Excel's window caption is set to the template path, so the chosen
                        // template shows in the title bar.
                        ExcelApp.Application.Caption = openFileDialog.FileName;

                        // The mapping row is updated only if one already exists; otherwise only
                        // settings hold the template.
                        if (_data != null && _data.MappingFile.Count > 0)
                        {
                            _data.MappingFile[0].WordTemplateFilePath = openFileDialog.FileName;
                        }
                    }
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e);
            }
            // Reached only after an exception has been handled.
            return false;
        }


        /// <summary>
        /// 既存のマッピングデータファイル（XML）を読み込む。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="control"></param>
        /// <param name="pressed"></param>
        private void btnLoadExistingMapping_OnClick(object sender,
                                                    IRibbonControl control,
                                                    bool pressed)
        {
            openFileDialog.Title = "既存のマッピングファイルを読み込み";
            // Any file type is accepted here; ReadXml below throws on a file that is not XML, and
            // the catch reports it.
            openFileDialog.Filter = "マッピングデータファイル|*.*";
            var dialogResult = openFileDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                try
                {
                    if (File.Exists(openFileDialog.FileName))
                    {
                        // openFileDialog is reused for later choices below, so the mapping file's
                        // path is kept here.
                        var mappingDataFilePath = openFileDialog.FileName;
                        // A fresh dataset replaces _data, so mapping rows from earlier work are
                        // dropped, not merged.
                        _data = new ExcelToWordMapping();
                        _data.ReadXml(openFileDialog.FileName);

                        if (_data != null && _data.MappingFile.Count > 0)
                        {
                            // Set before any workbook is opened below, and assigned again after
                            // those opens.
                            Settings.Default.WordDocTemplatePath = _data.MappingFile[0].WordTemplateFilePath;
                        }

                        // Workbook handling happens only when no saved workbook is active;
                        // otherwise the loaded mapping is used with the workbook already open.
                        if (!ExcelFileLoaded())
                        {
                            // The workbook recorded in the mapping is opened directly when it
                            // still exists.
                            if (File.Exists(_data.MappingFile[0].ExcelFilePath))
                            {
                                ExcelApp.Workbooks.Open(_data.MappingFile[0].ExcelFilePath,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing,
                                                        _typeMissing);
                            }
                            else
                            {
                                // Otherwise the user may pick another workbook, and its path
                                // replaces the one in the mapping row. Declining or cancelling
                                // stops here, before the mapping file path is recorded.
                                var result =
                                    MessageBox.Show(
                                        string.Format(
                                            "既存のマッピングデータに指定されている「{0}」が見つかりませんでした。\r\nファイルが移動されたか削除された可能性があります。他のロケーションからファイルを読み込みますか？",
                                            _data.MappingFile[0].ExcelFilePath),
                                        Settings.Default.AppName,
                                        MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Question);
                                if (result == DialogResult.Yes)
                                {
                                    openFileDialog.Title = "Excelデータファイル選択";
                                    openFileDialog.Filter =
                                        "Excelファイル(*.xls;*.xlsx)|*.xls;*.xlsx";
                                    var dialogResult2 = openFileDialog.ShowDialog();
                                    if (dialogResult2 == DialogResult.OK)
                                    {
                                        ExcelApp.Workbooks.Open(openFileDialog.FileName,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing,
                                                                _typeMissing);
                                        _data.MappingFile[0].ExcelFilePath = openFileDialog.FileName;
                                    }
                                    else
                                    {
                                        MessageBox.Show("Excelファイルの読み込みを中止しました。",
                                                        Settings.Default.AppName,
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information);
                                        return;
                                    }
                                }
                                else
                                {
                                    return;
                                }

                                // This template check runs only in the branch where the recorded
                                // workbook was missing. A replacement template goes into settings
                                // and the mapping row through LoadWordTemplate.
                                if (!File.Exists(_data.MappingFile[0].WordTemplateFilePath))
                                {
                                    var dialogResult3 =
                                        MessageBox.Show(
                                            string.Format(
                                                "既存のマッピングデータに指定されているWordの雛形「{0}」が見つかりませんでした。\r\nファイルが移動されたか削除された可能性があります。他のロケーションからファイルを読み込みますか？",
                                                _data.MappingFile[0].WordTemplateFilePath),
                                            Settings.Default.AppName,
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question);
                                    if (dialogResult3 == DialogResult.Yes)
                                    {
                                        LoadWordTemplate();
                                    }
                                    else
                                    {
                                        MessageBox.Show("Wordファイルの読み込みを中止しました。",
                                                        Settings.Default.AppName,
                                                        MessageBoxButtons.OK,
                                                        MessageBoxIcon.Information);
                                        return;
                                    }
                                }
                            }
                        }
                        // Assigned here, after any workbook open, because that runs LoadInitialUi
                        // through WorkbookOpen, which clears both settings. Every branch records the
                        // mapping file path, so the generation below writes into the file just read.
                        Settings.Default.WordDocTemplatePath = _data.MappingFile[0].WordTemplateFilePath;
                        Settings.Default.MappingDataFilePath = mappingDataFilePath;

                        // Yes runs the full SeiseiProcess, including validation and the
                        // destination dialog. The chosen destination is then written back into the
                        // mapping file just read.
                        var result2 =
                            MessageBox.Show("既存のマッピングを読み込みました。生成しますか？",
                                            Settings.Default.AppName,
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question);
                        if (result2 == DialogResult.Yes)
                        {
                            SeiseiProcess();
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Read and open failures are reported here and leave the settings as they were
                    // at the point of failure.
                    ExceptionHandler.Handle(ex);
                }
            }
        }
    }
}
