/*
 * Checks the licence gate of PdfImager. Without the licence switched on through Licensed, every
 * call is refused with an error code or an exception. Behind the licence, Dispose or Uninitialize
 * each end the licensed state.
 */
using System;
using Xunit;

namespace TalvoDor.PdfImagerLP.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void WithoutLicenceNothingIsAccepted()
        {
            // This class does not derive from Licensed, so the native code is never licensed here
            // and every call below is refused.
            using (var imager = new PdfImager("any key"))
            using (var other = new PdfImager())
            {
                // A key is refused with -4, an empty key with -31, and the throwing variant raises
                // ArgumentException.
                Assert.Equal(-4, imager.Initialize("any key"));
                Assert.Equal(-31, imager.Initialize(""));
                Assert.Throws<ArgumentException>(() => imager.InitializeWException("any key"));
                Assert.False(imager.LicenseIsValid());
                Assert.Throws<InvalidOperationException>(() => imager.Uninitialize());
                Assert.StartsWith("Unlicensed", imager.GetLicenseInfo());
                Assert.Equal(-2, imager.SetPictureRGB());
            }
        }

        /// <summary>
        /// Exposes the protected imager so this test can call Dispose on it directly.
        /// </summary>
        private class Behind : Licensed
        {
            public PdfImager Imager { get { return imager; } }
        }

        [Fact]
        public void BehindTheLicenceDisposeLeavesTheState()
        {
            var behind = new Behind();
            Assert.True(behind.Imager.LicenseIsValid());
            // Already licensed, Initialize returns -1.
            Assert.Equal(-1, behind.Imager.Initialize("any key"));
            // after InitializeWException, errors come in the STC_* style
            Assert.Throws<ArgumentException>(() => behind.Imager.InitializeWException("any key"));
            // The error now comes as the STC_FILE_NOT_EXISTS value rather than -63.
            Assert.Equal((int)error.STC_FILE_NOT_EXISTS, behind.Imager.OpenDoc("/nonexistent/file.pdf"));
            Assert.StartsWith("Licensed", behind.Imager.GetLicenseInfo());
            behind.Imager.ShowLicenseInfo();
            // Disposing the imager ends the licence; behind.Dispose then disposes it again and
            // switches the licence off.
            behind.Imager.Dispose();
            Assert.False(behind.Imager.LicenseIsValid());
            behind.Dispose();

            var again = new Behind();
            // Uninitialize ends the licence as Dispose does.
            again.Imager.Uninitialize();
            Assert.False(again.Imager.LicenseIsValid());
            again.Dispose();
        }
    }
}
