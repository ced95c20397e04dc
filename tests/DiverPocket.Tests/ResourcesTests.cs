using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Resources;
using DiverPocket.BL;
using DiverPocket.Gui;
using Xunit;

namespace DiverPocket.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void EveryAppStringsKeyHasATextTheCallersCanShowAsIs()
        {
            foreach (PropertyInfo property in typeof(AppStrings).GetProperties(BindingFlags.Static | BindingFlags.NonPublic))
            {
                if (property.PropertyType != typeof(string))
                {
                    continue;
                }
                string text = (string)property.GetValue(null, null);
                Assert.False(string.IsNullOrEmpty(text), property.Name);
                // No caller passes these texts through String.Format.
                Assert.DoesNotContain("{0}", text);
            }
        }

        [Theory]
        [InlineData(typeof(frmPDA))]
        [InlineData(typeof(frmSplashScreen))]
        [InlineData(typeof(frmNewProjectName))]
        [InlineData(typeof(FormAskForUser))]
        [InlineData(typeof(frmManualMeasurement))]
        [InlineData(typeof(FormCommunication))]
        [InlineData(typeof(frmLicense))]
        [InlineData(typeof(frmZigBee))]
        [InlineData(typeof(frmChangeRadioPassword))]
        public void FormLayoutIsFoundUnderTheFormNameAndFitsTheHandheldScreen(Type form)
        {
            ResourceSet resources = new ResourceManager(form).GetResourceSet(CultureInfo.InvariantCulture, true, false);
            Assert.Equal(240, ((Size)resources.GetObject("$this.ClientSize")).Width);
            foreach (DictionaryEntry entry in resources)
            {
                string key = (string)entry.Key;
                if (key.EndsWith(".Location"))
                {
                    object size = resources.GetObject(key.Substring(0, key.Length - 8) + "Size");
                    Assert.True(((Point)entry.Value).X + ((Size)size).Width <= 240, key);
                }
            }
        }

        [Fact]
        public void SignalStrengthBitmapsAreEmbeddedUnderTheNamesFrmPDALoads()
        {
            Assembly assembly = typeof(frmPDA).Assembly;
            for (int i = 0; i <= 5; i++)
            {
                using (Bitmap bitmap = new Bitmap(assembly.GetManifestResourceStream(assembly.GetName().Name + ".BL.Pictures.Strength-" + i + ".bmp")))
                {
                    Assert.Equal(new Size(16, 16), bitmap.Size);
                }
            }
        }
    }
}
