/*
 * Checks the licence key, opens the PDF, prints its page count and the size of page 1's crop box,
 * then writes page 1 to the output file; exits 0 on success, 2 on a refused licence, 1 otherwise.
 */
using System;
using TalvoDor.PdfImagerLP;

// dotnet run --project example -- LICENCE-KEY input.pdf page1.png
if (args.Length < 3)
{
    Console.Error.WriteLine("usage: LICENCE-KEY input.pdf page1.png");
    return 1;
}

using var imager = new PdfImager(args[0]);
if (!imager.LicenseIsValid())
{
    Console.WriteLine(imager.GetLicenseInfo());
    Console.WriteLine("The licence was refused.");
    return 2;
}

int pages = imager.OpenDoc(args[1]);
if (pages < 0)
{
    Console.Error.WriteLine("OpenDoc failed: " + pages);
    return 1;
}
Console.WriteLine("pages: " + pages);
imager.GetPageBoundary(1, BoundaryBox.CROP_BOX, out float unit, out float left, out float bottom, out float right, out float top);
// Size is right minus left and top minus bottom, so left 0 and right 595 gives a width of 595.
Console.WriteLine("page 1: " + (right - left) + " x " + (top - bottom) + " pt");
int rc = imager.PageToPict(1, 0, 0, args[2]);
Console.WriteLine(rc == 0 ? "written: " + args[2] : "PageToPict failed: " + rc);
imager.CloseDoc();
return rc == 0 ? 0 : 1;
