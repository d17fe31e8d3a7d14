/*
 * Three WPF value converters for labels. BindingScaleConverter treats the zoom slider value as an
 * exponent of a fixed base and shows the resulting factor, converting back with a logarithm;
 * BindingAngleConverter shows angles above 180 as negative; BindingDirListReadonlyConverter marks
 * the entry equal to the main window's up_folder_name. The first two remember their last good
 * result in FallbackValue so ConvertBack can fall back to it on bad input.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows;

namespace SimpleViewer
{
    /// <summary>
    /// 変倍率ラベルの単方向データバインド変換クラス
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class BindingScaleConverter : IValueConverter
    {
        /// <summary> 変倍率スライダーの底となる数値 </summary>
        private const double rate_slider_base_value = 1.0023052380778996;

        /// <summary> Math.Log(1.0023052380778996) </summary>
        private readonly double log_base = Math.Log(rate_slider_base_value);

        /// <summary> エラー時の置換値</summary>
        public Object FallbackValue { get; set; } = 1.0; 

        /// <summary> メインウィンドウからデータバインドの要求 UI向け </summary>
        /// <param name="value">UI向け情報源</param>
        /// <param name="targetType">UI側の型</param>
        /// <param name="parameter">変換項目要求</param>
        /// <param name="culture">変換ロケール</param>
        /// <returns>UI向け結果</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Slider value v maps to base^v, so slider 0 shows 1.00 and the factor grows
            // exponentially with the slider; a value that is not a boxed double fails at the cast
            // and lands in the catch.
            try
            {
                // ユーザ意図としてのスライダー→目に見える倍率値という方針
                double rate_user = Math.Pow(rate_slider_base_value, (double)value);
                // Keeps the latest displayed factor so ConvertBack can fall back to it.
                this.FallbackValue = rate_user;

                // Two decimals: a factor of 1.23456 shows as "1.23".
                return rate_user.ToString("#0.00");
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary> UIによるメインウィンドウへの要求将来入力可能の場合 </summary>
        /// <param name="value">UI向け情報源</param>
        /// <param name="targetType">メインウィンドウ側の型</param>
        /// <param name="parameter">変換項目要求</param>
        /// <param name="culture">変換ロケール</param>
        /// <returns>メインウィンドウ向け結果</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double val;
            if (double.TryParse((string)value, out val) && val > 0)
            {
                // Inverse of Convert: log(val)/log(base) recovers the slider exponent, so text "1"
                // gives 0. Zero, negatives and unparsable text use the last converted factor
                // instead, initially 1.0, which also gives 0.
                return Math.Log(val) / log_base;
            }
            return Math.Log((double)this.FallbackValue) / log_base;
        }
    }

    /// <summary>
    /// 角度表示ラベルの単方向データバインド変換クラス
    /// </summary>
    [ValueConversion(typeof(double), typeof(string))]
    public class BindingAngleConverter : IValueConverter
    {
        /// <summary> エラー時の置換値 </summary>
        public Object FallbackValue { get; set; } = 0; 

        /// <summary> メインウィンドウからデータバインドの要求 UI向け </summary>
        /// <param name="value">UI向け情報源</param>
        /// <param name="targetType">UI側の型</param>
        /// <param name="parameter">変換項目要求</param>
        /// <param name="culture">変換ロケール</param>
        /// <returns>UI向け結果</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                double val = (double)value;
                // Angles above 180 read as negative turns: 270 shows as -90 and 181 as -179, while
                // 180 itself stays 180.
                val = val > 180 ? val - 360 : val;
                this.FallbackValue = val;

                // "##0" rounds to a whole number; the catch covers values that are not boxed
                // doubles.
                return val.ToString("##0");
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary> UIによるメインウィンドウへの要求将来入力可能の場合 </summary>
        /// <param name="value">UI向け情報源</param>
        /// <param name="targetType">メインウィンドウ側の型</param>
        /// <param name="parameter">変換項目要求</param>
        /// <param name="culture">変換ロケール</param>
        /// <returns>メインウィンドウ向け結果</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double val;
            if (double.TryParse((string)value, out val))
            {
                // The signed value is returned as typed, so "-90" comes back as -90; unparsable
                // text returns the last converted angle, initially 0.
                return val;
            }
            return FallbackValue;
        }
    }

    /// <summary>
    /// ディレクトリの読み取り専用の判定表示変換クラス
    /// </summary>
    [ValueConversion(typeof(string), typeof(bool))]
    public class BindingDirListReadonlyConverter : IValueConverter
    {
        /// <summary> メインウィンドウからUIデータバインドの要求 UI向けの箇所 </summary>
        /// <param name="value">UI向け情報源</param>
        /// <param name="targetType">UI側の型</param>
        /// <param name="parameter">変換項目要求</param>
        /// <param name="culture">変換ロケール</param>
        /// <returns>UI向けの結果</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // Relies on Application.Current.MainWindow being a MainWindow, with the catch
                // handling a failed cast; an item is flagged only when its text equals
                // up_folder_name exactly, by ordinal string comparison.
                var MainWnd = (MainWindow)Application.Current.MainWindow;
                if (MainWnd.up_folder_name == (string)value)
                {
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
            return false;
        }

        /// <summary> メインウィンドウへのUIからの要求(未対応) </summary>
        /// <param name="value">UI向け情報源</param>
        /// <param name="targetType">メインウィンドウ側の型</param>
        /// <param name="parameter">変換項目要求</param>
        /// <param name="culture">変換ロケール</param>
        /// <returns>メインウィンドウ向けの結果</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only: bindings using this converter must not write back.
            throw new NotSupportedException();
        }
    }
}
