/*
 * Builds every backend address by joining the shared IP value with a fixed path, so each read
 * reflects IP as it is at that moment, and the services that read these paths need IP set first.
 * Callers append an escaped id or value to the paths that end with a slash or an equals sign.
 */
namespace BLL.Common.ConstantUrlApi {
    /// <summary>
    /// The backend API: its address, set at start, and its paths, built from it at call time. A path that ends
    /// with "/" or "=" takes an id or a value after it.
    /// </summary>
    public static class VelneVanService {
        /// <summary>
        /// Process-wide and settable from anywhere. If it is null, the concatenation treats it as
        /// empty, so Stores reads as just "/stores/".
        /// </summary>
        public static string IP { get; set; }

        public static string Cities => IP + "/province/cities";
        /// <summary>
        /// Differs from Cities only by its trailing slash: City plus "7" reads as IP followed by
        /// "/province/cities/7".
        /// </summary>
        public static string City => IP + "/province/cities/";
        public static string CityDefault => IP + "/province/city-default";
        public static string Districts => IP + "/province/districts?idCity=";
        public static string Wards => IP + "/province/wards?idDistrict=";
        public static string CategoriesConsumpType => IP + "/consumptypes/categories?idCity=";
        public static string ConsumpTypes => IP + "/consumptypes?idCategoryConsumpType=";
        public static string SearchStores => IP + "/stores/search";
        public static string Stores => IP + "/stores/";
        public static string Products => IP + "/products/";
        public static string Branches => IP + "/branches/";
        public static string SearchCollections => IP + "/collections/search";
        public static string Collections => IP + "/collections/";
        public static string Register => IP + "/auth/register";
        public static string ConfirmRegister => IP + "/auth/confirm-register";
        public static string Login => IP + "/auth/login";
        public static string LoginGoogle => IP + "/auth/login-google";
        public static string LoginFacebook => IP + "/auth/login-facebook";
        public static string RefreshToken => IP + "/auth/refresh-token";
        public static string Logout => IP + "/auth/logout";
        public static string ForgetPassword => IP + "/auth/forget-password";
        public static string ConfirmPinCode => IP + "/auth/confirm-pincode";
        public static string ChangePassword => IP + "/auth/change-password";
        public static string Users => IP + "/users/";
        public static string Carts => IP + "/carts/";
        public static string CartsByUser => IP + "/carts/user/";
    }
}
