/*
 * Pads every PNG in the working directory onto a canvas whose sides are rounded up to powers of
 * two, and saves the results under a bmplibgdx subfolder. Main supplies both paths, and
 * handlerImagePow2 loads each image, computes the padded size, draws the original at the top-left
 * and saves it under the same file name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;


namespace libgdxHandler {
    class Program {


        //メイン
        static void Main() {
            //カレントディレクトリへのパスを取得
            String srcPath = System.IO.Directory.GetCurrentDirectory();
            String dstPath = System.IO.Directory.GetCurrentDirectory() + "/" + "bmplibgdx";
            handlerImagePow2(srcPath, dstPath);

        }

        //画像処理２の累乗
        public static void handlerImagePow2(string srcPath, string dstPath) {
            DirectoryInfo dir = new DirectoryInfo(srcPath);
            // Only files directly in the source folder are matched, not subfolders.
            FileInfo[] files = dir.GetFiles("*.png");

            DirectoryInfo dstDir = new DirectoryInfo(dstPath);
            // The folder must exist before the Save calls below.
            if(!dstDir.Exists) {
                dstDir.Create();
            }

            foreach(FileInfo f in files) {

                Bitmap bmp = new Bitmap(f.FullName);
                int w = bmp.Width;
                int h = bmp.Height;
                bool isWidthPow2 = false;
                bool isHeightPow2 = false;

                //横幅2の累乗
                for(int i = 0; i < 20; i++) {
                    // Finds the smallest 2^i not below the width: width 300 becomes 512 at i=9.
                    // Beyond 2^19 the loop ends and the width is left unchanged.
                    if(bmp.Width <= (Math.Pow(2, i))) {
                        if(bmp.Width == (Math.Pow(2, i))) {
                            isWidthPow2 = true;
                        }
                        w = (int)Math.Pow(2, i);
                        break;
                    }

                }


                //縦幅2の累乗
                for(int i = 0; i < 20; i++) {
                    if(bmp.Height <= (Math.Pow(2, i))) {
                        if(bmp.Height == (Math.Pow(2, i))) {
                            isHeightPow2 = true;
                        }
                        h = (int)Math.Pow(2, i);
                        break;
                    }
                }



                //加工
                Bitmap imgPow = new Bitmap(w, h);
                Graphics g = Graphics.FromImage(imgPow);
                // The original keeps its size, so the added right and bottom strips stay blank.
                g.DrawImage(bmp, 0, 0, bmp.Width, bmp.Height);
                imgPow.Save(dstPath + "/" + f.Name);
                g.Dispose();
                imgPow.Dispose();
                // Disposing the source bitmap releases its lock on the input file.
                bmp.Dispose();

            }
        MessageBox.Show("2^N ok!");
        }
    }
}
