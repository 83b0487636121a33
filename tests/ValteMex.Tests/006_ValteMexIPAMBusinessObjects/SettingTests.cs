/*
 * Checks that Setting stores typed values as text under an enum member's name, reads them back
 * only as the stored type or by parsing a stored string, and marks itself dirty only when
 * something really changes.
 */
using System;
using ValteMex.IPAM.BusinessObjects;
using Xunit;

namespace ValteMex.Tests.IPAM.BusinessObjects
{
    public class SettingTests
    {
        [Fact]
        public void TypedValues_ReadBackOnlyAsTheirOwnTypeOrFromText()
        {
            var number = new Setting(SettingCategory.Global, DayOfWeek.Monday, (int?)42);
            int? i;
            bool? b;
            // The name is the enum's type name and member name joined by a dot.
            Assert.Equal("DayOfWeek.Monday", number.Name);
            Assert.True(number.TryGetValue(out i));
            Assert.Equal(42, i);
            // A value stored as int cannot be read back as bool.
            Assert.False(number.TryGetValue(out b));

            var span = new Setting(SettingCategory.User, DayOfWeek.Friday, (TimeSpan?)TimeSpan.FromSeconds(1));
            TimeSpan? t;
            // A TimeSpan is stored as its ticks, and one second is 10,000,000 ticks.
            Assert.Equal("10000000", span.Value);
            Assert.True(span.TryGetValue(out t));
            Assert.Equal(TimeSpan.FromSeconds(1), t);

            var flag = new Setting(SettingCategory.Global, DayOfWeek.Sunday, (bool?)true);
            Assert.Equal("true", flag.Value);
            Assert.True(flag.TryGetValue(out b));
            Assert.True(b.Value);

            var when = new DateTime(2024, 2, 29, 13, 14, 15);
            var date = new Setting(SettingCategory.Global, DayOfWeek.Sunday, (DateTime?)when);
            DateTime? d;
            Assert.True(date.TryGetValue(out d));
            Assert.Equal(when, d);
        }

        /// <summary>
        /// A string is parsed on read: 12.5 is not an int, so the read fails and gives null, while
        /// a null string reads as a successful null.
        /// </summary>
        [Theory]
        [InlineData("12", true, 12)]
        [InlineData("12.5", false, null)]
        [InlineData(null, true, null)]
        public void StringSettings_ParseAsNumbers(string text, bool parsed, int? expected)
        {
            var setting = new Setting(SettingCategory.Global, DayOfWeek.Monday, text);
            int? value;
            Assert.Equal(parsed, setting.TryGetValue(out value));
            Assert.Equal(expected, value);
        }

        [Fact]
        public void SetValue_MarksDirtyOnTypeOrTextChange()
        {
            var setting = new Setting(SettingCategory.Global, DayOfWeek.Monday, "5");
            setting.IsDirty = false;
            setting.SetValue("5");
            Assert.False(setting.IsDirty);
            // The text is 5 both times, but the value now has the int type, which counts as a
            // change.
            setting.SetValue((int?)5);
            Assert.True(setting.IsDirty);
        }

        [Fact]
        public void SetValue_KeepsAnEarlierChangeDirty()
        {
            var setting = new Setting(SettingCategory.Global, DayOfWeek.Monday, "5");
            // Changing Category after clearing the flag makes the setting dirty again, and a
            // SetValue that changes nothing must not clear that.
            setting.IsDirty = false;
            setting.Category = SettingCategory.User;
            setting.SetValue("5");
            Assert.True(setting.IsDirty);
        }
    }
}
