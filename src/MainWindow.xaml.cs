/*
 * Closes every running Tiger.Merchant process when the window loads, then starts a worker thread
 * if Tiger.Merchant.zip is in the current directory. The worker unpacks the zip into a NewVersion
 * folder, copies each file over the current directory with its subfolder path kept, deletes the
 * zip and the folder, and starts Tiger.Merchant.exe again. The worker changes the progress bar,
 * the file name text, message boxes and the window only through Dispatcher.Invoke, because those
 * belong to the UI thread.
 */
using System;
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
            // The current directory, not the updater's own folder, is where the zip is found and
            // where files are copied.
            string curPath = Directory.GetCurrentDirectory();
            string processName = "Tiger.Merchant";

            Process[] processes = Process.GetProcessesByName(processName);

            foreach (Process item in processes)
            {
                item.Kill(); // 强制关闭当前进程
                item.WaitForExit(); // 等待进程退出，释放其文件
            }

            string zipFullPath = Path.Combine(curPath, "Tiger.Merchant.zip"); // 更新文件压缩包的目录
            if (File.Exists(zipFullPath))
            {
                // Running the copy on a separate thread keeps the UI thread free to redraw the
                // progress bar.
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
            try
            {
                string zipPath = obj.ToString();

                string extractPath = Path.Combine(Directory.GetCurrentDirectory(), "NewVersion");
                if (Directory.Exists(extractPath))
                {
                    // Old contents are removed first because ExtractToDirectory throws if a file
                    // it extracts already exists.
                    Directory.Delete(extractPath, true);
                }

                ZipFile.ExtractToDirectory(zipPath, extractPath); // 解压缩文件

                string[] files = Directory.GetFiles(extractPath, "*", SearchOption.AllDirectories); // 含子文件夹中的文件
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { pbar.Maximum = files.Length; }));

                foreach (var item in files) // 更新文件
                {
                    this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { pbar.Value += 1; tbFileName.Text = Path.GetFileName(item); }));
                    // Cuts off the extract folder and its separator, so a file at
                    // NewVersion\sub\a.dll is copied to sub\a.dll under the current directory.
                    string target = Path.Combine(Directory.GetCurrentDirectory(), item.Substring(extractPath.Length + 1)); // 保持子文件夹的相对路径
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(item, target, true);
                    Thread.Sleep(100);
                }

                File.Delete(zipPath); // 删除压缩文件

                DirectoryInfo dic = new DirectoryInfo(extractPath); // 删除临时解压文件夹
                dic.Delete(true);

                Process.Start("Tiger.Merchant.exe"); // 再次启动应用程序
            }
            catch (Exception ex) // 升级出错时提示，不让线程异常结束程序
            {
                this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { MessageBox.Show("升级失败：" + ex.Message); }));
            }

            // This runs after success and after a caught failure alike, so the window closes in
            // both cases.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new ThreadStart(() => { this.Close(); }));
        }
    }
}
