/*
 * Wires the services into the container: one shared cache, and each API service as a typed client
 * whose HttpClient gets the given base address.
 */
using BLL.Services;
using BLL.Services.Constracts;

namespace FenvoLin.Configurations {
    public static class ConfigurationDI {
        /// <summary>
        /// Registers the site's one cache and the services that call the backend API.
        /// </summary>
        public static void AddServiceDI(IServiceCollection services, string baseUrlApi) {
            // A singleton, so every request and every user share one cache instance.
            services.AddSingleton<ICacheCustom, CacheCustom>();
            // One delegate serves all the typed clients; a malformed baseUrlApi throws when a
            // client is first created, not here.
            Action<HttpClient> api = client => client.BaseAddress = new Uri(baseUrlApi);
            services.AddHttpClient<IAuthService, AuthService>(api);
            services.AddHttpClient<ICartService, CartService>(api);
            services.AddHttpClient<IStoreService, StoreService>(api);
            services.AddHttpClient<IPaymentService, PaymentService>(api);
            services.AddHttpClient<IProvinceService, ProvinceService>(api);
            services.AddHttpClient<IConsumpTypeService, ConsumpTypeService>(api);
            services.AddHttpClient<ICollectionService, CollectionService>(api);
        }
    }
}
