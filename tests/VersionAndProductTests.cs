/*
 * Covers two types. It checks how VersionInfo parses, compares and formats version strings. It
 * also checks that MsiProduct reads version, name, publisher, location and install date for a
 * product installed into the test store.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using InstallAssistant.Configuration;
using InstallAssistant.Msi;
using Xunit;

namespace InstallAssistant.Tests
{
    public class VersionAndProductTests : EngineTest
    {
        [Fact]
        public void VersionInfoParsesComparesAndFormats()
        {
            // Commas are accepted as separators, and ToString prints dots.
            VersionInfo version = VersionInfo.Parse("1,2,3,4");

            Assert.Equal("1.2.3.4", version.ToString());
            Assert.Equal(0, version.CompareTo("1.2.3.4"));
            Assert.Equal(1, version.CompareTo(VersionInfo.Parse("1.2.3")));
            Assert.Equal(-1, version.CompareTo("1.2.4"));
            Assert.Equal(-1, VersionInfo.Parse("1.10").CompareTo("2.0"));
            Assert.Equal(-1, VersionInfo.Parse("1.0.0.12").CompareTo("1.0.1"));
            Assert.Throws<ArgumentException>(() => VersionInfo.Parse("1.x"));
            // Only version strings or VersionInfo values can be compared; an int throws.
            Assert.Throws<ArgumentException>(() => version.CompareTo(4));
            // Placeholders take parts by index, and the fourth part goes unused here.
            Assert.Equal("v1.2 (3)", version.ToString("v{0}.{1} ({2})"));
        }

        [Fact]
        public void MsiProductReadsAnInstalledProduct()
        {
            string productCode = Package("product.msi", "4.1.0");
            ProductController.InstallMsiProduct(Path.Combine(Folder, "product.msi"), "INSTALLDIR=/opt/product", UILevel.None);

            MsiProduct product = new MsiProduct(productCode);
            Assert.Equal("4.1.0", product.VersionString);
            Assert.Equal("product", product.InstalledProductName);
            Assert.Equal("Tests", product.PublisherName);
            Assert.Equal("/opt/product", product.InstallLocation);
            Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), product.InstallDate);

            // An unknown product fails construction with ExternalException carrying 1605, Windows
            // Installer's unknown-product code.
            Assert.Equal(1605, Assert.Throws<ExternalException>(() => new MsiProduct("{00000000-0000-0000-0000-000000000000}")).ErrorCode);
        }
    }
}
