using System.Globalization;

namespace FenvoLin.Common {
    public static class StringCustom {
        /// <summary>
        /// A price in Vietnamese đồng, such as "45.000 ₫".
        /// </summary>
        public static string ToVND(double value) {
            return value.ToString("#,##0", CultureInfo.GetCultureInfo("vi-VN")) + " ₫";
        }
    }
}
