/*
 * An updater window: once loaded, a separate thread keeps ending every NotifyService and DuoKai
 * process until a check finds none, then copies each file under the Update folder of the current
 * directory to the same relative place under the current directory while a progress bar fills. The
 * Update folder is then removed if no copy failed, DuoKai.exe is started and the window closes.
 * The current directory is the shared root for the update source, the copy targets and the program
 * that is launched.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using IO = System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.ComponentModel;

namespace BravoBex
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
            StartUpdate();
        }

        private void StartUpdate()
        {
            // The thread is not marked as a background thread, and the loop has no exit other than
            // a clean check, so it keeps polling for as long as either process keeps appearing.
            var thread = new Thread(() =>
            {
                while (true)
                {
                    // Returns true only after a pass in which neither process was found, so one
                    // that Kill could not end is waited for; the check repeats every 500 ms.
                    if (CheckProcess())
                    {
                        Update();
                        break;
                    }
                    else
                        Thread.Sleep(500);
                }
            });

            thread.Start();
        }

        private void Startup()
        {
            // Runs whether or not the copy succeeded, from the same working directory the files
            // were copied into.
            Process.Start(IO.Directory.GetCurrentDirectory() + "\\DuoKai.exe");
        }


        /// <summary>
        /// 判断进程是否运行正常，重启进程
        /// </summary>
        private bool CheckProcess()
        {
            // Any match clears the flag, whether Kill succeeded or threw, so the caller only
            // proceeds after a later pass that finds no process at all.
            bool startFlag = true;
            var notifyProcess = GetProcessListByName("NotifyService");
            if (notifyProcess != null && notifyProcess.Count() > 0)
            {
                foreach (var process in notifyProcess)
                {
                    try
                    {
                        process.Kill();
                        startFlag = false;
                    }
                    catch (Exception ex)
                    {
                        //自杀进程会抛异常,直接捕获      
                        startFlag = false;
                    }
                }
            }

            var mainProcess = GetProcessListByName("DuoKai");
            if (mainProcess != null && mainProcess.Count() > 0)
            {
                foreach (var process in mainProcess)
                {
                    try
                    {
                        process.Kill();
                        startFlag = false;
                    }
                    catch (Exception ex)
                    {
                        //自杀进程会抛异常,直接捕获      
                        startFlag = false;
                    }
                }
            }

            return startFlag;
        }

        private void Update()
        {
            // Update runs on the polling thread, so the progress bar is reached through the
            // dispatcher.
            Dispatcher.Invoke(new Action(() =>
            {
                Progress.Value = 0;
            }));

            string root = IO.Directory.GetCurrentDirectory() + "\\Update\\";
            if (!IO.Directory.Exists(root))
            {
                IO.Directory.CreateDirectory(root);
            }

            List<string> files = GetFilelist(root);

            // The worker is started from a non-UI thread, so DoWork also runs on a pool thread and
            // every progress update goes through Dispatcher.Invoke.
            var worker = new BackgroundWorker();
            worker.DoWork += (s, e) =>
            {
                System.Threading.Thread.Sleep(2000);
                if (files.Count > 0)
                {
                    bool failed = false;
                    int i = 0;
                    while (i < files.Count)
                    {
                        try
                        {
                            // Invoke is synchronous, so the captured i is read before it changes;
                            // with 4 files the third one (i = 2) shows 0.5, and 1 is only set on
                            // completion.
                            Dispatcher.Invoke(new Action(() => { Progress.Value = (double)i / (double)files.Count; }));

                            string file = files[i];
                            // The target drops the leading Update folder from the path, so
                            // "C:\App\Update\lib\a.dll" is copied to "C:\App\lib\a.dll".
                            string target = IO.Path.Combine(IO.Directory.GetCurrentDirectory(), file.Substring(IO.Path.GetFullPath(root).Length));
                            string path = IO.Path.GetDirectoryName(target);

                            if (!IO.Directory.Exists(path))
                            {
                                IO.Directory.CreateDirectory(path);
                            }

                            // Any path containing "update.exe" (case-sensitive) is skipped without
                            // counting as a failure, yet it is still removed with the folder.
                            if (file.IndexOf("update.exe") == -1)
                            {
                                IO.File.Copy(file, target, true);
                            }
                        }
                        catch (Exception ex)
                        {
                            // The message box blocks this worker until dismissed; the loop then
                            // moves on to the next file and the folder is kept.
                            MessageBox.Show(ex.Message);
                            failed = true;
                        }

                        i++;
                    }

                    // When there are no files, or a file failed to copy, the Update folder is left in place.
                    if (!failed)
                        DeleteFolder(root);
                }
            };

            worker.RunWorkerCompleted += (s, e) =>
            {
                Dispatcher.Invoke(new Action(() => { Progress.Value = 1; }));
                // Runs even when DoWork threw outside the per-file try, because RunWorkerCompleted
                // is raised either way.
                Startup();
                // The worker was started off the UI thread, so this handler runs on a pool thread.
                Dispatcher.Invoke(new Action(Close));
            };

            worker.RunWorkerAsync();
        }

        private List<string> GetFilelist(string path)
        {
            // Depth-first: a subfolder's files are listed before the folder's own, so
            // Update\lib\a.dll comes before Update\b.txt, and empty folders add nothing and are
            // not recreated.
            var filelist = new List<string>();
            var dirs = new IO.DirectoryInfo(path);
            dirs.GetDirectories().ToList().ForEach(dict => filelist.AddRange(GetFilelist(dict.FullName + "\\")));
            dirs.GetFiles().ToList().ForEach(file => filelist.Add(file.FullName));
            return filelist;
        }

        private void DeleteFolder(string path)
        {
            // Files are deleted and subfolders emptied first because Directory.Delete without the
            // recursive flag needs an empty folder.
            if (IO.Directory.Exists(path))//如果存在这个文件夹删除之 
            {
                foreach (string d in IO.Directory.GetFileSystemEntries(path))
                {
                    if (IO.File.Exists(d))
                    {
                        IO.File.Delete(d);//直接删除其中的文件                         
                    }
                    else
                    {
                        DeleteFolder(d);//递归删除子文件
                    }
                }
                IO.Directory.Delete(path);//删除已空文件夹                 
            }
        }

        /// <summary>
        /// Returns null rather than an empty array when nothing matches, which is why callers test
        /// for null.
        /// </summary>
        public static Process[] GetProcessListByName(string processName)
        {
            Process[] getProcessesByName = Process.GetProcessesByName(processName);
            if (getProcessesByName.Length > 0)
            {
                return getProcessesByName;
            }
            else
            {
                return null;
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Alt+Space (system menu) and Alt+F4 are marked handled so the keyboard cannot open
            // the menu or close the window mid-update; other keys go to the base handler.
            if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Space)
            {
                e.Handled = true;
            }
            else if (Keyboard.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
    }
}
