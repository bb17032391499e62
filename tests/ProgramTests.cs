/*
 * Runs the built test1 and libgdxHandler programs under Mono, each in a fresh temporary folder
 * that serves as its working directory, then checks the files the program leaves there. The test1
 * case reads the program's console output and the map file it writes. The libgdxHandler case waits
 * for the program's message box, checks the padded images and then closes the box with xdotool.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace tests
{
    /// <summary>
    /// Starts each program with Mono as its own process, in a new folder of its own.
    /// </summary>
    public class ProgramTests
    {
        static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        static Process Start(string exe, string dir)
        {
            // The executable is loaded from the test output folder, while relative paths inside
            // the program resolve against dir.
            ProcessStartInfo psi = new ProcessStartInfo("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, exe));
            psi.WorkingDirectory = dir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            // Makes Mono match file paths without regard to case or slash direction, so paths
            // spelled in other styles still find the seeded files.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(psi);
        }

        static byte[] Utf(string s)
        {
            // Builds the expected record: a zero byte, a one-byte length, then the UTF-8 text;
            // this layout matches only ASCII strings shorter than 256 characters.
            return new byte[] { 0, (byte)s.Length }.Concat(Encoding.UTF8.GetBytes(s)).ToArray();
        }

        [Fact]
        public void Test1MergesAFolderIntoBin()
        {
            string dir = NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            Directory.CreateDirectory(Path.Combine(dir, "bin1"));
            string hashName = "fa47a389227d0f26f3210df7dbc33116";
            File.WriteAllText(Path.Combine(dir, "bin", "1000.png"), "A");
            File.WriteAllText(Path.Combine(dir, "bin", "1001.png"), "B");
            File.WriteAllText(Path.Combine(dir, "bin", "icon.png"), "C");
            File.WriteAllText(Path.Combine(dir, "bin1", "copy.png"), "B");
            File.WriteAllText(Path.Combine(dir, "bin1", "1500.png"), "D");
            File.WriteAllText(Path.Combine(dir, "bin1", hashName + ".png"), "E");

            Process p = Start("test1.exe", dir);
            string output = p.StandardOutput.ReadToEnd();
            // Output is read to the end before waiting, so a full pipe cannot block the program
            // while the test waits for it to exit.
            Assert.True(p.WaitForExit(60000));

            Assert.Equal(0, p.ExitCode);
            // copy.png has the same content as bin/1001.png, so it is mapped to that name; the
            // other file is moved and takes 1002, the next number after bin's 1000 and 1001.
            Assert.Contains("copy ->1001", output);
            Assert.Contains(hashName + " ->1002", output);
            Assert.False(File.Exists(Path.Combine(dir, "bin1", "copy.png")));
            Assert.False(File.Exists(Path.Combine(dir, "bin1", hashName + ".png")));
            Assert.Equal("E", File.ReadAllText(Path.Combine(dir, "bin", "1002.png")));
            // 1500.png stays in bin1, and MapString2.bin is never written.
            Assert.True(File.Exists(Path.Combine(dir, "bin1", "1500.png")));
            Assert.False(File.Exists(Path.Combine(dir, "bin", "MapString2.bin")));
            // The map file starts with a four-byte big-endian count of 2 pairs.
            byte[] count = { 0, 0, 0, 2 };
            byte[] copy = Utf("copy").Concat(Utf("1001")).ToArray();
            byte[] moved = Utf(hashName).Concat(Utf("1002")).ToArray();
            byte[] map = File.ReadAllBytes(Path.Combine(dir, "bin", "MapString1.bin"));
            // The pairs come in the Hashtable's own order.
            Assert.Contains(map, new[] { count.Concat(copy).Concat(moved).ToArray(), count.Concat(moved).Concat(copy).ToArray() });
        }

        [Fact]
        public void LibgdxHandlerPadsToPowersOfTwoAndShowsItsMessage()
        {
            string dir = NewFolder();
            Bitmap wide = new Bitmap(300, 100);
            Graphics.FromImage(wide).Clear(Color.Red);
            wide.Save(Path.Combine(dir, "wide.png"));
            Bitmap square = new Bitmap(256, 256);
            Graphics.FromImage(square).Clear(Color.Blue);
            square.Save(Path.Combine(dir, "square.png"));

            Process p = Start("libgdxHandler.exe", dir);
            try
            {
                // The message box's button is the one window named OK.
                ProcessStartInfo search = new ProcessStartInfo("xdotool", "search --sync --onlyvisible --name ^OK$");
                search.UseShellExecute = false;
                search.RedirectStandardOutput = true;
                Process box = Process.Start(search);
                Assert.True(box.WaitForExit(60000), "no message box");
                Assert.False(p.HasExited);

                // While the box is showing, the padded copies are expected to exist already in the
                // bmplibgdx subfolder.
                Bitmap paddedWide = new Bitmap(Path.Combine(dir, "bmplibgdx", "wide.png"));
                // Each side is padded up to a power of two, so 300 becomes 512 and 100 becomes
                // 128.
                Assert.Equal(new Size(512, 128), paddedWide.Size);
                Assert.Equal(Color.Red.ToArgb(), paddedWide.GetPixel(299, 99).ToArgb());
                // The original image stays at the top-left, and the added pixels are fully
                // transparent.
                Assert.Equal(0, paddedWide.GetPixel(300, 0).A);
                Assert.Equal(0, paddedWide.GetPixel(0, 100).A);
                Bitmap paddedSquare = new Bitmap(Path.Combine(dir, "bmplibgdx", "square.png"));
                // 256 is already a power of two, so the square keeps its size.
                Assert.Equal(new Size(256, 256), paddedSquare.Size);
                Assert.Equal(Color.Blue.ToArgb(), paddedSquare.GetPixel(255, 255).ToArgb());

                // Pressing Return closes the box, after which the program is expected to exit.
                Process.Start("xdotool", "key Return").WaitForExit(10000);
                Assert.True(p.WaitForExit(10000));
            }
            finally
            {
                // Kills the program if a check fails, so its window does not outlive the test.
                if (!p.HasExited)
                {
                    p.Kill();
                }
            }
        }
    }
}
