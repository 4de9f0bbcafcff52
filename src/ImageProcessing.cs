/*
 * Locates coloured markers and regions in bitmaps. A flood fill counts the pixels connected to a
 * seed whose colour is within a per-channel tolerance. A correlation routine scores each pixel
 * against a grey-level pattern. The findProbe family scans every pixel for a colour condition and
 * returns the integer centroid of the matches. The later variants switch to a Manhattan colour
 * distance, can paint matches yellow onto the bitmap passed in, refine the centroid inside a
 * square window around a first estimate, and finally read the locked 24-bit pixel buffer directly;
 * all methods are static and share no state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;
using WebCam_Capture;

/// <summary>
/// Holds only static helpers; the constructor sets no state.
/// </summary>
public class ImageProcessing
{

    public ImageProcessing()
    {
    }

    /// <summary>
    /// Breadth-first flood fill from (x, y) that returns how many connected pixels lie within
    /// tolerance d of the seed colour. A pixel counts when each of its R, G and B differs from the
    /// seed by less than d, so d of 0 or less counts nothing. Counted pixels are repainted violet
    /// so they are not counted twice. The bitmap is disposed before returning, so the caller must
    /// not use it afterwards.
    /// </summary>
    public static long RegionPixelCount(Bitmap bm, int x, int y, int d)
    {

        // The fill stops as soon as more than this many points are pending, so on very large
        // regions the returned count covers only part of the region; the capacity given to Queue
        // is only its starting size.
        int maxQueueCount = 50000;
        Queue myQueue = new Queue(maxQueueCount); 

        // The seed colour is read once, before any repainting, and every later pixel is compared
        // with this fixed value rather than with its neighbour; (x, y) must lie inside the bitmap
        // or GetPixel throws.
        Color sourcePixel = bm.GetPixel(x,y);
        
        long counter = 0;
        myQueue.Enqueue(new Point(x, y));


        while (myQueue.Count>0 && myQueue.Count<=maxQueueCount)
        {
            Point currentPoint = (Point)myQueue.Dequeue();
            // Neighbours are enqueued without bounds checks, so points off the bitmap are dropped
            // here when dequeued.
            if (currentPoint.X < 0 ||
                currentPoint.Y < 0 ||
                currentPoint.X >= bm.Width ||
                currentPoint.Y >= bm.Height)
            {
            }
            else
            {
                Color currentPixel = bm.GetPixel(currentPoint.X, currentPoint.Y);
                // The violet test stops counted pixels from being counted again, which also means
                // a pixel that was already violet in the input is never counted. Contains scans
                // the whole queue, so each test costs time proportional to the number of pending
                // points.
                if (Math.Abs(sourcePixel.R - currentPixel.R) < d &&
                    Math.Abs(sourcePixel.B - currentPixel.B) < d &&
                    Math.Abs(sourcePixel.G - currentPixel.G) < d &&
                     currentPixel.ToArgb() != Color.Violet.ToArgb() &&
                     !myQueue.Contains(currentPoint))
                {

                    counter++;

                    // The pixel is marked before its four neighbours are queued, which stops the
                    // expansion from looping back into pixels it has already counted.
                    bm.SetPixel(currentPoint.X, currentPoint.Y, Color.Violet);
                    
                    myQueue.Enqueue(new Point(currentPoint.X + 1, currentPoint.Y));
                    myQueue.Enqueue(new Point(currentPoint.X, currentPoint.Y + 1));
                    myQueue.Enqueue(new Point(currentPoint.X - 1, currentPoint.Y));
                    myQueue.Enqueue(new Point(currentPoint.X, currentPoint.Y - 1));

                    

                }
               
            }
        }
        // Disposal happens here, after the count is complete, so the violet marks exist only
        // inside this call.
        bm.Dispose();
        return counter;
    }

    /// <summary>
    /// For each pixel (i, j), sums over a window centred on it the product of the image's grey
    /// level and the pattern's grey level, storing the result at [x, y]. Pixels near the edges,
    /// where the window bounds fail the check, keep 0. Cost is one GetPixel pair per window cell
    /// per image pixel. Example: a 5x5 pattern gives a half-size of 2, so the offsets run from -2
    /// to 1 on each axis.
    /// </summary>
    public static int[,] ImgCorrelation(Bitmap bm, Bitmap pattern)
    {
        int imgWidth = bm.Size.Width;
        int imgHeight = bm.Size.Height;
        int patternWidth = pattern.Size.Width;
        int patternHeight = pattern.Size.Height;

        int[,] correlationResult = new int[imgWidth, imgHeight];


        for (int i = 0; i < imgWidth; i++)
            for (int j = 0; j < imgHeight; j++)
            {
                // The bounds test inside the inner loop depends only on i and j, so for a given
                // pixel it admits either every offset or none.
                int startX = i - (patternWidth - 1) / 2;
                int endX = i + (patternWidth - 1) / 2;
                int startY = j - (patternHeight - 1) / 2;
                int endY = j + (patternHeight - 1) / 2;
                int halfPWidth = (patternWidth - 1) / 2;
                int halfPHeight = (patternHeight - 1) / 2;
                int sum = 0;

                for (int x = -halfPWidth; x < halfPWidth; x++)
                    for (int y = -halfPHeight; y < halfPHeight; y++)
                    {
                        //assume that #pixel in screen >= # pixel in pattern
                        if (startX >= 0 && endX <= imgWidth && startY >= 0 && endY <= imgHeight)
                        {
                            Color img = bm.GetPixel(i + x, j + y);
                            // The grey level is the integer mean of the three channels: (200, 100,
                            // 0) gives 300 / 3 = 100.
                            int cr = (img.R + img.G + img.B) / 3;

                            // Offsets are shifted by the half-size so the pattern is read from its
                            // own top-left corner.
                            Color pIMG = pattern.GetPixel(x + halfPWidth, y + halfPHeight);
                            int crPattern = (pIMG.R + pIMG.G + pIMG.B) / 3;

                            sum += cr * crPattern;
                        }
                    }
                correlationResult[i, j] = sum;

            }
        return correlationResult;


    }



    /// <summary>
    /// Returns the truncated centroid of every pixel whose channels all satisfy op, one character
    /// per channel in R, G, B order. An 'm' (either case) requires that channel to be strictly
    /// above its threshold, and an 'l' requires it to be strictly below. Example: op "mll" with
    /// r=200, g=80, b=80 keeps pixels with R above 200 and G and B below 80. With no match the
    /// result is (0, 0), the same as a single match at the origin.
    /// </summary>
    public static Point findProbe(Bitmap bm, int r, int g, int b, String op)
        //operand: greater-than relations on 3 colour channels; 
    {
        Exception e = new Exception("Invalid operand format");
       

        int maxQueueCount = 5000;
        Queue xq = new Queue(maxQueueCount);
        Queue yq = new Queue(maxQueueCount);

        int width = bm.Width;
        int height = bm.Height;

        // Only the length is checked before the scan; the characters are parsed inside the pixel
        // loop. On a bitmap with no pixels, a three-character op with invalid letters therefore
        // returns (0, 0) instead of throwing.
        if (op.Length != 3)
        {
            throw e;
        }

        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Color px = bm.GetPixel(x, y);

                // The op string is parsed again for every pixel. isGreater holds each channel's
                // direction and opTrue each channel's result; all three must be true for a match.
                bool[] opTrue = new bool[3] { false, false, false };
                bool[] isGreater = new bool[3] { false, false, false };
                for (int i = 0; i < 3; i++)
                {
                    if (op.Substring(i, 1).ToLower().Equals("m"))
                    {
                        isGreater[i] = true;
                    }
                    else if (op.Substring(i, 1).ToLower().Equals("l"))
                    {
                        isGreater[i] = false;
                    }
                    else
                        throw e;

                }

                for (int i = 0; i < 3; i++)
                {
                    int p = 0;
                    int cond = 0;
                    switch (i)
                    {
                        case 0:
                            p = px.R;
                            cond = r;
                            break;
                        case 1:
                            p = px.G;
                            cond = g;
                            break;
                        case 2:
                            p = px.B;
                            cond = b;
                            break;
                    }

                    if (isGreater[i])
                    {
                        opTrue[i] = p > cond;
                    }
                    else
                    {
                        opTrue[i] = p < cond;
                    }
                }


                if (opTrue[0] &&
                    opTrue[1] &&
                    opTrue[2])
                {
                    xq.Enqueue(x);
                    yq.Enqueue(y);
                }
            }

        }

        int totalX = 0;
        int totalY = 0;
        // The count is taken before the loop drains the queue, because xq.Count is 0 afterwards.
        int count = xq.Count;
        while (xq.Count != 0)
        {
            totalX = totalX + (int)xq.Dequeue();
            totalY = totalY + (int)yq.Dequeue();


        }
        // Integer division truncates, so matches at x = 3 and x = 4 give 7 / 2 = 3; the guard
        // leaves (0, 0) when nothing matched.
        if (count > 0)
        {
            totalX = totalX / count;
            totalY = totalY / count;
        }

        return new Point(totalX, totalY);
            
    }
    
    /*
     * 
     * special version
     */
    public static Point findProbe2(Bitmap bm, int r, int g, int b, String op)
    //operand: greater-than relations on 3 colour channels; 
    {
        // Gives the same result as findProbe, but op must equal one of eight lowercase strings
        // exactly, so matching is case-sensitive here. The check runs once before the scan, with
        // one loop written out for each combination.
        Exception e = new Exception("Invalid operand format");


        int maxQueueCount = 5000;
        Queue xq = new Queue(maxQueueCount);
        Queue yq = new Queue(maxQueueCount);

        int width = bm.Width;
        int height = bm.Height;

        if (op.Equals("mmm"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R > r && px.G > g && px.B > b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else if (op.Equals("mml"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R > r && px.G > g && px.B < b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else if (op.Equals("mlm"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R > r && px.G < g && px.B > b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else if (op.Equals("mll"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R > r && px.G < g && px.B < b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else if (op.Equals("lmm"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R < r && px.G > g && px.B > b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else if (op.Equals("lml"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R < r && px.G > g && px.B < b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else if (op.Equals("llm"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R < r && px.G < g && px.B > b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else if (op.Equals("lll"))
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    Color px = bm.GetPixel(x, y);
                    if (px.R < r && px.G < g && px.B < b)
                    {
                        xq.Enqueue(x);
                        yq.Enqueue(y);
                    }
                }
            }
        }
        else
        {
            throw e;
        }


        int totalX = 0;
        int totalY = 0;
        int count = xq.Count;
        while (xq.Count != 0)
        {
            totalX = totalX + (int)xq.Dequeue();
            totalY = totalY + (int)yq.Dequeue();


        }
        if (count > 0)
        {
            totalX = totalX / count;
            totalY = totalY / count;
        }

        return new Point(totalX, totalY);


    }

    //distance between 主色调 is smallest
    public static Point findProbe3(Bitmap bm, int r, int g, int b, int distance)
    {
        // Matches pixels whose Manhattan colour distance to (r, g, b), the sum of absolute channel
        // differences, is strictly below distance, and returns their truncated centroid, or (0, 0)
        // if none match. Example: target (200, 50, 50) and pixel (190, 60, 45) give 10 + 10 + 5 =
        // 25, which matches for distance 30 but not for 25.
        int maxQueueCount = 5000;
        Queue xq = new Queue(maxQueueCount);
        Queue yq = new Queue(maxQueueCount);

        int width = bm.Width;
        int height = bm.Height; 
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Color px = bm.GetPixel(x, y);
                if (Math.Abs(px.R - r) + Math.Abs(px.G - g) + Math.Abs(px.B - b) < distance)
                {
                    xq.Enqueue(x);
                    yq.Enqueue(y);
                }
            }
        }

        int totalX = 0;
        int totalY = 0;
        int count = xq.Count;

        while (xq.Count != 0)
        {
            totalX = totalX + (int)xq.Dequeue();
            totalY = totalY + (int)yq.Dequeue();


        }
        if (count > 0)
        {
            totalX = totalX / count;
            totalY = totalY / count;
        }

        return new Point(totalX, totalY);
    }

    //used for doing something serious, alternative of findProbe3
    public static Point findProbe4(Bitmap bm, int r, int g, int b, int distance)
    {
        // Uses the same test and result as findProbe3, but stores matches in plain arrays sized to
        // the pixel count, so every pixel can match without running out of room.
        int width = bm.Width;
        int height = bm.Height;

        int[] xq = new int[width * height];
        int[] yq = new int[width * height];
        int counter = 0;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Color px = bm.GetPixel(x, y);
                if (Math.Abs(px.R - r) + Math.Abs(px.G - g) + Math.Abs(px.B - b) < distance)
                {
                    xq[counter] = x;
                    yq[counter++] = y;
                
                }
            }
        }

        int totalX = 0;
        int totalY = 0;
        for (int i = 0; i < counter; i++)
        {
             totalX = totalX + xq[i];
             totalY = totalY + yq[i];
        }
        if (counter > 0)
        {
            totalX = totalX / counter;
            totalY = totalY / counter;
        }

        return new Point(totalX, totalY);
    }

    //used for doing something serious, with graphical demonstration
    public static Point findProbe5(ref Bitmap bm, int r, int g, int b, int distance)
    {
        // Matching and the centroid are as in findProbe4.
        int width = bm.Width;
        int height = bm.Height;

        int[] xq = new int[width * height];
        int[] yq = new int[width * height];
        int counter = 0;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Color px = bm.GetPixel(x, y);
                if (Math.Abs(px.R - r) + Math.Abs(px.G - g) + Math.Abs(px.B - b) < distance)
                {
                    xq[counter] = x;
                    yq[counter++] = y;

                }
            }
        }

        int totalX = 0;
        int totalY = 0;
        for (int i = 0; i < counter; i++)
        {
            // Each match is painted yellow on the bitmap passed in while it is summed. Later calls
            // on the same bitmap see those pixels as yellow.
            bm.SetPixel(xq[i], yq[i], Color.Yellow);
            totalX = totalX + xq[i];
            totalY = totalY + yq[i];
        }
        if (counter > 0)
        {
            totalX = totalX / counter;
            totalY = totalY / counter;
        }

        return new Point(totalX, totalY);
    }

  


    //used for doing something serious, with graphical demonstration, with grid area consideration
    public static Point findProbe6(ref Bitmap bm, int r, int g, int b, int distance, int grid)
    {
        // Builds a two-pass estimate. The first pass takes the centroid of all matches, and the
        // second takes the centroid of only the matches strictly inside a grid-sized square around
        // that first centroid. Only these inner matches are painted yellow, and the result is (0,
        // 0) when none fall inside the square.
        int width = bm.Width;
        int height = bm.Height;

        int[] xq = new int[width * height];
        int[] yq = new int[width * height];
        int counter = 0;
        for (int x = 0; x < width; x++)
        {
            for (int y = 0; y < height; y++)
            {
                Color px = bm.GetPixel(x, y);
                if (Math.Abs(px.R - r) + Math.Abs(px.G - g) + Math.Abs(px.B - b) < distance)
                {
                    xq[counter] = x;
                    yq[counter++] = y;

                }
            }
        }

        int totalX = 0;
        int totalY = 0;
        for (int i = 0; i < counter; i++)
        {

            totalX = totalX + xq[i];
            totalY = totalY + yq[i];
        }

        if (counter > 0)
        {
            totalX = totalX / counter;
            totalY = totalY / counter;
        }

        int totalX2 = 0;
        int totalY2 = 0;
        int count2 = 0;
        for (int i = 0; i < counter; i++)
        {
            // Example: grid 10 with a first-pass x of 100 gives 95 < x < 105, so columns 96 to
            // 104. An odd grid of 9 gives 96 < x < 105, so columns 97 to 104.
            if (xq[i] > totalX - grid / 2 &&
                xq[i] < totalX - grid / 2 + grid &&

                yq[i] > totalY - grid / 2 &&
                yq[i] < totalY - grid / 2 + grid)
            {
                bm.SetPixel(xq[i], yq[i], Color.Yellow);
                totalX2 = totalX2 + xq[i];
                totalY2 = totalY2 + yq[i];
                count2++;
            }
        }

        if (count2 > 0)
        {
            totalX2 = totalX2 / count2;
            totalY2 = totalY2 / count2;
        }
        return new Point(totalX2, totalY2);
    }

    //used for doing something serious, with graphical demonstration, with grid area consideration and no repeated calculation
    //with more speedy thanks to series of pointer operation!!
    public static unsafe Point findProbe7(ref Bitmap bm, int r, int g, int b, int distance, int grid)
    {
        // Locks the whole bitmap as 24 bits per pixel and reads its bytes directly instead of
        // calling GetPixel. The match test and two-pass centroid are the same as in findProbe6,
        // but nothing is painted. The lock is released only at the end, before returning.
        BitmapData bmd = bm.LockBits(new Rectangle(0, 0, bm.Width, bm.Height), ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

        int width = bm.Width;
        int height = bm.Height;

        int[] xq = new int[width * height];
        int[] yq = new int[width * height];
        int counter = 0;

        int pixelSize = 3;

        byte* b1;
       

        // Pixels are visited row by row to follow memory order; the averages do not depend on
        // visiting order.
        for (int y = 0; y < height; ++y )
        {
            for (int x = 0; x < width; ++x)
            {
                // Rows start Stride bytes apart, which can exceed width times 3 because of row
                // padding. Within a pixel the bytes are stored as blue, green, red, so offset 2 is
                // compared with r and offset 0 with b.
                b1 = (byte*)bmd.Scan0 + y * bmd.Stride + x * pixelSize;

                if (Math.Abs(*(b1+2) - r) + Math.Abs(*(b1 + 1) - g) + Math.Abs(*(b1 + 0) - b) < distance)
                {
                    xq[counter] = x;
                    yq[counter++] = y;

                }
            }
        }

        int totalX = 0;
        int totalY = 0;
        for (int i = 0; i < counter; i++)
        {

            totalX = totalX + xq[i];
            totalY = totalY + yq[i];
        }

        if (counter > 0)
        {
            totalX = totalX / counter;
            totalY = totalY / counter;
        }

        int totalX2 = 0;
        int totalY2 = 0;
        int count2 = 0;

        for (int i = 0; i < counter; i++)
        {
            // The window test is the same as in findProbe6; only the coordinates are summed, with
            // no drawing.
            if (xq[i] > totalX - grid / 2 && 
                xq[i] < totalX - grid/2 + grid && 
                 
                 yq[i] > totalY - grid / 2 &&
                 yq[i] < totalY - grid / 2 + grid)
            {
                totalX2 = totalX2 + xq[i];
                totalY2 = totalY2 + yq[i];
                count2++;
            }
        }

        if (count2 > 0)
        {
            totalX2 = totalX2 / count2;
            totalY2 = totalY2 / count2;
        }
        bm.UnlockBits(bmd);
        return new Point(totalX2, totalY2);
    }


}
