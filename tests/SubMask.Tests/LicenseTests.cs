/*
 * Tests that LicenseManager stores a saved licence in Settings.Default.license and raises
 * LicenseSaved, yet IsPro stays false when the signature is not accepted, the stored text is
 * malformed, or the licence names another UUID.
 */
using SubMask.Manager;
using SubMask.Models;
using SubMask.Properties;
using SubMask.Utils;
using Xunit;

namespace SubMask.Tests
{
    public class LicenseTests
    {
        public LicenseTests()
        {
            // Settings.Default is shared between tests, so resetting it keeps a licence stored by
            // another test from changing the first IsPro check.
            Settings.Default.Reset();
        }

        [Fact]
        public void ALicenceWithAWrongSignatureIsStoredButGivesNoPro()
        {
            var license = LicenseManager.Instance;
            Assert.False(license.IsPro());

            var saved = 0;
            // A named local function lets the same delegate be removed after the save, so the
            // singleton keeps no handler from this test.
            void OnSaved() => saved++;
            license.LicenseSaved += OnSaved;
            license.SaveLicense(new LicenseModel
            {
                Uuid = UUIDUtil.GetUUID(),
                DeviceId = DeviceUtil.GetDeviceId(),
                Sign = "bm90IGEgc2lnbmF0dXJl",
            });
            license.LicenseSaved -= OnSaved;

            // 重启后仍在
            Settings.Default.Reload();
            Assert.Equal(1, saved);
            // Because the settings were reloaded just before, finding the UUID here shows the
            // licence was written to storage, not only held in memory.
            Assert.Contains(UUIDUtil.GetUUID(), Settings.Default.license);
            Assert.False(license.IsPro());
        }

        [Fact]
        public void ACorruptOrForeignStoredLicenceIsRefusedWithoutThrowing()
        {
            // Stored text that is not valid JSON must make IsPro return false instead of throwing.
            Settings.Default.license = "{not json";
            Assert.False(LicenseManager.Instance.IsPro());

            // A licence for a different Uuid is saved here, and IsPro must still refuse it.
            LicenseManager.Instance.SaveLicense(new LicenseModel
            {
                Uuid = "another-device",
                DeviceId = DeviceUtil.GetDeviceId(),
                Sign = "bm90IGEgc2lnbmF0dXJl",
            });
            Assert.False(LicenseManager.Instance.IsPro());
        }
    }
}
