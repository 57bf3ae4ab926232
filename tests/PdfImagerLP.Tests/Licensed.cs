using System;
using System.Runtime.InteropServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TalvoDor.PdfImagerLP.Tests
{
    // The native state is global: tests run one at a time and begin behind the licence,
    // which only the stand-in's test entry can put each native file into.
    public abstract class Licensed : IDisposable
    {
        /// <summary>
        /// Each native library keeps its own licence flag, so SetLicensed sets both.
        /// </summary>
        [DllImport("PdfStructure.dll", EntryPoint = "StubLicensedForTest")]
        private static extern void ImagerLicensed(int on);

        [DllImport("PdfImagerLP.dll", EntryPoint = "StubLicensedForTest")]
        private static extern void PrimitiveLicensed(int on);

        protected readonly PdfImager imager;

        protected Licensed()
        {
            imager = new PdfImager("any key");
            // The licence is switched on after construction, so the constructor's key does not
            // decide it.
            SetLicensed(true);
        }

        protected static void SetLicensed(bool on)
        {
            ImagerLicensed(on ? 1 : 0);
            PrimitiveLicensed(on ? 1 : 0);
        }

        public virtual void Dispose()
        {
            imager.Dispose();
            // Switched off after every test, so a test that does not derive from Licensed starts
            // unlicensed.
            SetLicensed(false);
        }
    }
}
