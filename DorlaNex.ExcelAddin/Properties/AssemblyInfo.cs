using System.Runtime.CompilerServices;

// log4net の設定はアドインと一緒に配置される設定ファイルから読み込む
[assembly: log4net.Config.XmlConfigurator(ConfigFile = "DorlaNex.ExcelAddin.log4net.config")]
[assembly: InternalsVisibleTo("DorlaNex.Tests")]
