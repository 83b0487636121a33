/*
 * Checks how UltraCalcValue converts, compares and prints values, including blanks, numbers held
 * as text and error codes.
 */
using System;
using Infragistics.WebUI.CalcEngine;
using Xunit;

namespace ValteMex.Tests.InfragisticsWebUI
{
    public class UltraCalcValueTests
    {
        /// <summary>
        /// ToInt floors rather than truncates, so -2.7 gives -3, not -2.
        /// </summary>
        [Theory]
        [InlineData(2.7, 2)]
        [InlineData(-2.7, -3)]
        [InlineData("", 0)]
        [InlineData("42", 42)]
        public void ToIntFloorsAndTreatsBlankAsZero(object value, int expected)
        {
            Assert.Equal(expected, new UltraCalcValue(value).ToInt());
        }

        [Fact]
        public void ToDoubleReadsInvariantTextAndFailsSoftOnOtherText()
        {
            // The comma is read as an invariant-culture thousands separator. Text that is not a
            // number makes the try form return false, while DBNull counts as 0 and succeeds.
            Assert.Equal(1234.5, new UltraCalcValue("1,234.5").ToDouble());
            double result;
            Assert.False(new UltraCalcValue("$12").ToDouble(out result));
            Assert.True(new UltraCalcValue(DBNull.Value).ToDouble(out result));
            Assert.Equal(0d, result);
        }

        [Theory]
        [InlineData("10", "9", 1)]
        [InlineData(1, 1.0, 0)]
        [InlineData(null, 3, -1)]
        public void CompareToIsNumericWhenBothSidesAreNumbers(object left, object right, int expected)
        {
            Assert.Equal(expected, Math.Sign(UltraCalcValue.CompareTo(new UltraCalcValue(left), new UltraCalcValue(right))));
        }

        [Fact]
        public void EqualityAndOrderOfNonNumericValues()
        {
            // An int and a double of the same amount count as equal values.
            Assert.True(UltraCalcValue.AreValuesEqual(new UltraCalcValue(1), new UltraCalcValue(1.0d)));
            Assert.False(new UltraCalcValue("a").IsSameValue(new UltraCalcValue("b")));
            Assert.True(new UltraCalcValue(new DateTime(2020, 1, 2)).CompareTo(new UltraCalcValue(new DateTime(2020, 1, 1))) > 0);
        }

        [Fact]
        public void ErrorValuesShowTheirCodeFromTheStringTable()
        {
            Assert.Equal("#DIV/0!", new UltraCalcErrorValue(UltraCalcErrorCode.Div).ToString());
            Assert.Equal("#REF!", new UltraCalcErrorValue(UltraCalcErrorCode.Reference).ToString());
        }
    }
}
