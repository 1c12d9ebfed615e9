/*
 * Re-encodes a bitmap as GIF and copies the byte stream while recording the palette index of a
 * given colour. That index is written into each graphic control extension, with its transparency
 * flag set. Returns the patched image as a new Bitmap, or null when the stream lacks the GIF
 * signature or a sub-block is cut short.
 */
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;


namespace Evtaria.Web.UI
{
    public class ImageConversionHelper
    {
        #region methods

        // ##############################################################
        // MakeTransparentGif
        // Saves the bitmap as GIF and marks the palette entry matching the given colour
        // as transparent by patching the graphic control extension.
        // ##############################################################  
        public Bitmap MakeTransparentGif(Bitmap bitmap, Color color)
        {
            byte    r = color.R;
            byte    g = color.G;
            byte    b = color.B;

            MemoryStream    memoryStreamInput = new MemoryStream();
            bitmap.Save(memoryStreamInput, ImageFormat.Gif);
            MemoryStream    memoryStreamOutput = new MemoryStream((int)memoryStreamInput.Length);

            int         bytesRead = 0;
            byte[]      block = new byte[256];
            byte        transparentIndex = 0;

            memoryStreamInput.Seek(0, SeekOrigin.Begin);
            // The first 13 bytes are the GIF header and logical screen descriptor. Byte 10 holds
            // the packed flags: bit 0x80 marks a global colour table, and the low three bits give
            // its size as 2^(n+1).
            bytesRead = memoryStreamInput.Read(block, 0, 13);
            if ((block[0] != (byte)'G') || (block[1] != (byte)'I') || (block[2] != (byte)'F'))
            {
                return null;
            }
            memoryStreamOutput.Write(block, 0, 13);
            int     nColourTableSize = 0;
            if((block[10] & 0x80) > 0)
            {
                nColourTableSize = 1 << ((block[10] & 0x07) + 1) == 256 ? 256 : 0;
            }
            while (nColourTableSize > 0)
            {
                memoryStreamInput.Read(block, 0, 3);
                if(block[0] == r && block[1] == g && block[2] == b)
                {
                    // The counter runs down from 256, so 256 minus it is the index of the entry
                    // just read. If the colour appears more than once the last match wins; with no
                    // match, index 0 is used.
                    transparentIndex = (byte)(256 - nColourTableSize);
                }
                memoryStreamOutput.Write(block, 0, 3);
                nColourTableSize--;
            }
            bool isEnabled = false;
            while (true)
            {
                memoryStreamInput.Read(block, 0, 1);
                memoryStreamOutput.Write(block, 0, 1);
                // Byte 33 (0x21) starts an extension; anything else, such as the image descriptor,
                // ends the extension walk and has already been copied.
                if (block[0] != 33)
                {
                    break;
                }
                memoryStreamInput.Read(block, 0, 1);
                memoryStreamOutput.Write(block, 0, 1);
                // Label 249 (0xF9) marks a graphic control extension, whose 4-byte data block has
                // the packed flags first and the transparent colour index last.
                isEnabled = (block[0] == 249);
                while (true)
                {
                    memoryStreamInput.Read(block, 0, 1);
                    memoryStreamOutput.Write(block, 0, 1);
                    if (block[0] == 0)
                    {
                        break;
                    }
                    bytesRead = (int)block[0];
                    if (memoryStreamInput.Read(block, 0, bytesRead) != bytesRead)
                        return null;
                    if (isEnabled && (bytesRead == 4))
                    {
                        block[0] |= 0x01; 
                        block[3] = transparentIndex;
                    }
                    memoryStreamOutput.Write(block, 0, bytesRead);
                }
            }
            // Copy the rest of the image data.
            while (bytesRead > 0)
            {
                bytesRead = memoryStreamInput.Read(block, 0, 1);
                memoryStreamOutput.Write(block, 0, 1);
            }
            memoryStreamInput.Close();
            memoryStreamOutput.Flush();
            memoryStreamOutput.Seek(0, SeekOrigin.Begin);

            return new Bitmap(memoryStreamOutput);
        } 

        #endregion
    }
}
