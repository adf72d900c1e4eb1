/*
 * WPF value converters: one picks a grid row height from a flag and a size, one formats a number
 * to as many decimals as a step value has, and one turns a width into the rectangle and triangle
 * points of a Path's geometry. Each Convert catches bad input and falls back to a fixed result
 * instead of throwing, except that a non-double value given to the geometry converter is not
 * caught. The only shared state is a static height field.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace ALVIVIK.Converter
{
    /// <summary>
    /// 根据bool值修改行高度转换器
    /// </summary>
    public class BoolToRowDefinitionHeightConverter : IMultiValueConverter
    {
        /// <summary>
        /// 原高
        /// </summary>
        private static double oldh;
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="values">true 自动 0 固定高度</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // 150 is returned whenever the block below throws, e.g. fewer than two values, a
            // non-bool first value or an unparsable size.
            var Height = 150d;
            try
            {
                var IsHidden = (bool)values[0];
                // The size is parsed before the flag is tested, so an unparsable size yields 150
                // even when the flag is false.
                var size = double.Parse(values[1].ToString());
                // oldh is static and shared by every instance, but it is written here just before
                // it is read, so the result always equals this call's size: {true, "200"} gives
                // 200, {false, "200"} gives 26.
                oldh = size;
                if (!IsHidden)
                {
                    Height = 26;
                }
                else Height = oldh;
            }
            catch { }
            return Height;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Formats values[0] with as many decimals as values[1] (the step) has: value 3.14159 with step
    /// 0.25 gives "3.14". Parsing and formatting use the current culture; the culture argument is
    /// ignored.
    /// </summary>
    public class TermDoubleToStringConverter : IMultiValueConverter
    {
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="values">实际值,步幅</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            try
            {
                var re = "0";
                // A null array or element gives "0"; an array shorter than two throws and the
                // outer catch also returns "0".
                if (values != null && values[0] != null && values[1] != null)
                {
                    int Valuedecimals;
                    string DefFormatStr;
                    double Dr;
                    try
                    {
                        var md = double.Parse(values[1].ToString());
                        // An unparsable step falls back to zero decimals, while the value is still
                        // formatted.
                        Valuedecimals = GetValuedecimals(md);
                    }
                    catch { Valuedecimals = 0; }

                    DefFormatStr = $"F{Valuedecimals.ToString()}";
                    Dr = double.Parse(values[0].ToString());
                    re = Dr.ToString(DefFormatStr);
                }
                return re;
            }
            catch { return "0"; }
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns two nulls rather than throwing.
            return new object[2];
        }
        /// <summary>
        /// Counts decimals by taking the remainder mod 1 and scaling by 10 until it is zero: 0.25
        /// gives remainder 0.25 (r=1, 2.5), then 0.5 (r=2, 25), then 0, so 2. A zero, whole or
        /// negative step gives 0.
        /// </summary>
        private int GetValuedecimals(Double Increment)
        {
            var r = 0;
            Double s;
            Double d;
            d = 1;
            Double Val = Increment;
            do
            {
                s = Val % d;
                if (s > 0)
                {
                    r++;
                    // Rounding to 10 decimals after each scaling drops binary error left by the
                    // multiplication, so the remainder can reach zero and the loop ends.
                    Val = Math.Round(Val * 10, 10);
                }
            } while (s > 0);
            return r;
        }
    }
    /// <summary>
    /// 转换PagingItem控件中的Path的data
    /// </summary>
    public class PageItemPathConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (parameter == null || value == null)
                return null;
            // The value must be a boxed double; any other type throws here.
            var newValue = (double)value;
            var pvalue = parameter.ToString();
            var R = new Rect();
            var p = new Point();
            // The parameter names one part, matched case-sensitively. The last four points outline
            // a triangle 8 units wide at the right edge of a 26-high box: width 100 gives tip
            // (90,13) and corners (98,7) and (98,21).
            switch (pvalue)
            {
                case "geometry1":
                    // A zero or negative width returns an empty Rect or the origin Point.
                    if (newValue > 0)
                        R = new Rect(0, 0, (newValue) - 2, 26);
                    return R;
                case "geometry2_sp":
                    if (newValue > 0)
                        p = new Point((newValue) - 10, 13);
                    return p;
                case "geometry2_lseg1":
                    if (newValue > 0)
                        p = new Point((newValue) - 2, 7);
                    return p;
                case "geometry2_lseg2":
                    if (newValue > 0)
                        p = new Point((newValue) - 2, 21);
                    return p;
                case "geometry2_lseg3":
                    if (newValue > 0)
                        p = new Point((newValue) - 10, 13);
                    return p;
            }
            // An unknown parameter gives null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
