using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Tiger.Merchant.Update
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string curPath = Directory.GetCurrentDirectory();
            string processName = "Tiger.Merchant";

            Process[] processes = Process.GetProcessesByName(processName);

            foreach (Process item in processes)
                item.Kill(); // 强制关闭当前进程

            string zipFullPath = Path.Combine(curPath, "Tiger.Merchant.zip"); // 更新文件压缩包的目录
            if (File.Exists(zipFullPath))
            {
                Thread th = new Thread(new ParameterizedThreadStart(updateApp)); // 升级
                th.Start(zipFullPath);  // 启动线程升级
            }
            else
            {
                MessageBox.Show("文件不存在，升级失败！");
                this.Close();
            }
        }

        private void updateApp(object obj)
        {
            string zipPath = obj.ToString();

            string extractPath = Path.Combine(Directory.GetCurrentDirectory(), "NewVersion");
            if (Directory.Exists(extractPath))
            {
                Directory.Delete(extractPath, true);
            }

            ZipFile.ExtractToDirectory(zipPath, extractPath); // 解压缩文件

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { pbar.Maximum = Directory.GetFiles(extractPath).Length; }));

            foreach (var item in Directory.GetFiles(extractPath)) // 更新文件
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { pbar.Value += 1; tbFileName.Text = Path.GetFileName(item); }));
                File.Copy(item, Path.Combine(Directory.GetCurrentDirectory(), Path.GetFileName(item)), true);
                Thread.Sleep(100);
            }

            File.Delete(zipPath); // 删除压缩文件

            DirectoryInfo dic = new DirectoryInfo(extractPath); // 删除临时解压文件夹
            dic.Delete(true);

            Process.Start("Tiger.Merchant.exe"); // 再次启动应用程序

            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { this.Close(); }));
        }
    }
}
