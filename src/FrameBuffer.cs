/*
 * Owns the software renderer's pixels and per-row scratch arrays, and copies the pixels onto a
 * Graphics. Pixels are stored row by row at index x + y * width, each as a Color.ToArgb value.
 * m_XStart and m_XEnd hold one x per row for polygon fills.
 */
using System;
using System.Drawing;

namespace PELTELOR.ElreVia.FPlot
{
    internal class FrameBuffer
    {
        int m_iWidth;
        int m_iHeight;
        public uint[] m_pixelData;
        public int[] m_XStart;
        public int[] m_XEnd;

        public FrameBuffer(int iWidth, int iHeight)
        {
            if (iWidth <= 0 || iHeight <= 0)
            {
                throw new ArgumentException("Invalid resolution");
            }
            m_iWidth = iWidth;
            m_iHeight = iHeight;
            m_pixelData = new uint[m_iWidth * m_iHeight];
            m_XStart = new int[m_iHeight];
            m_XEnd = new int[m_iHeight];
        }

        public void EndDrawing(Graphics g)
        {
            // Pinning stops the garbage collector from moving the array while the Bitmap reads it
            // in place through its address, with a stride of 4 bytes per pixel.
            System.Runtime.InteropServices.GCHandle pinnedArray = System.Runtime.InteropServices.GCHandle.Alloc(m_pixelData, System.Runtime.InteropServices.GCHandleType.Pinned);
            Bitmap bm = null;

            try
            {
                bm = new Bitmap(m_iWidth, m_iHeight, 4 * m_iWidth,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb,
                        pinnedArray.AddrOfPinnedObject());

                // The pixels are drawn over what g shows: Mono's double buffer loses the whole
                // paint when the image is drawn with CompositingMode.SourceCopy.
                System.Drawing.Drawing2D.SmoothingMode oldSmooth = g.SmoothingMode;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;

                g.DrawImageUnscaled(bm, 0, 0);

                g.SmoothingMode = oldSmooth;               
            }
            finally
            {
                // The bitmap is disposed before the array is unpinned, because it points into that
                // memory.
                if (bm != null)
                {
                    bm.Dispose();
                }

                if (pinnedArray.IsAllocated)
                {
                    pinnedArray.Free();
                }
            }
        }
        public int Width
        {
            get{
                return m_iWidth;
            }
        }
        
        public int Height
        {
            get{
                return m_iHeight;
            }
        }
    }
}
