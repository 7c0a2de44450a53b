/*
 * Serves the home page, the city, district and ward partial views, and the error page. Index
 * settles the current city in order: query, cache, then the service default. It writes the city
 * back to "city-current", where DealController reads it. It then settles the category for that
 * city the same way. It gathers consumption types, up to 9 collections, 9 deal stores, 6 stores
 * and the city's districts into one view model. Failed service calls for the optional lists leave
 * them empty rather than failing the page.
 */
using System.Diagnostics;
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using FenvoLin.Base;
using FenvoLin.Models;
namespace FenvoLin.Controllers
{
	public class HomeController : BaseController
	{
		private readonly IProvinceService _provinceService;
		private readonly IStoreService _storeService;
		private readonly IConsumpTypeService _consumpTypeService;
		private readonly ICollectionService _collectionService;
		private ICacheCustom _cache;
		public HomeController(IProvinceService provinceService, IStoreService storeService, IConsumpTypeService consumpTypeService, ICacheCustom cache, ICollectionService collectionService, IHttpContextAccessor contextAccessor) : base(contextAccessor)
		{
			_provinceService = provinceService;
			_storeService = storeService;
			_consumpTypeService = consumpTypeService;
			_cache = cache;
			_collectionService = collectionService;
		}
		public IActionResult Error(string? message)
		{
			// The message arrives as a query value and is shown through ViewBag; the request id
			// falls back to the trace identifier when no Activity is running.
			ViewBag.Message = message;
			return View(new ErrorViewModel { RequestId = Activity.Current?.Id ?? HttpContext.TraceIdentifier });
		}
		public async Task<IActionResult> PartialCities()
		{
			// The city list is cached under one fixed key. Only the first successful load calls
			// the service, and a failed load is not cached, so the next call tries again.
			var cacheKeyCities = "cities";
			var cities = _cache.Get<List<CityResponse>>(cacheKeyCities);
			if (cities == null)
			{
				var cityResponse = await _provinceService.GetCities();
				if (!cityResponse.IsSuccess)
				{
					return RedirectToErrorPage(cityResponse.Message);
				}
				cities = cityResponse.Data;
				_cache.Set(cacheKeyCities, cities);
			}
			return PartialView(cities);
		}
		public async Task<IActionResult> PartialDistricts(string idCity)
		{
			// Districts and wards are not cached; each call goes to the service.
			var districtsResponse = await _provinceService.GetDistrictsByCity(idCity);
			if (!districtsResponse.IsSuccess)
			{
				return RedirectToErrorPage(districtsResponse.Message);

			}
			return PartialView(districtsResponse.Data);

		}
		public async Task<IActionResult> PartialWards(string idDistrict)
		{
			var wardsResponse = await _provinceService.GetWardsByDistrict(idDistrict);
			if (!wardsResponse.IsSuccess)
			{
				return RedirectToErrorPage(wardsResponse.Message);
			}
			return PartialView(wardsResponse.Data);
		}
		public async Task<IActionResult> Index(string? idCity, string? idCategoryConsumpType)
		{
			try
			{
				if (idCity == null )
				{
					var idCityCurrent = _cache.Get<string>("city-current");
					// An empty cached value counts as missing, so the default city is fetched.
					if (string.IsNullOrEmpty(idCityCurrent))
					{
						var cityDefaultResponse = await _provinceService.GetCityDefault();
						idCity = cityDefaultResponse.Data.Id;
					}
					else
					{
						idCity = idCityCurrent;
					}
				}
				// The city is cached even when passed in the query, so later requests without
				// idCity, such as the deal pages, use it.
				_cache.Set("city-current", idCity);
				ViewBag.IdCity = idCity;
				var nameCity = await _provinceService.GetCity(idCity);
				if (!nameCity.IsSuccess)
				{
					// For an unknown city the cache is reset to the default before redirecting. A
					// later visit without idCity then starts from the default instead of failing
					// again.
					var cityDefaultResponse = await _provinceService.GetCityDefault();
					idCity = cityDefaultResponse.Data.Id;
					_cache.Set("city-current", idCity);
					return RedirectToErrorPage(nameCity.Message);
				}

				ViewBag.NameCity = nameCity.Data?.NameCity;
				_cache.Set("name-city-current", nameCity.Data?.NameCity);
				// The category is keyed per city, as the deals' district filter is, so switching
				// cities restores each city's own last category.
				var cacheKeyCategoryConsumpType = CacheKey.CreateCacheKey("category-consumptype-current", idCity);
				// The category is taken from the query, then from this city's cache entry, then
				// from the city's first category. It stays null if the city has none.
				if (idCategoryConsumpType == null)
				{
					var cacheCategories = _cache.Get<string>(cacheKeyCategoryConsumpType);
					if (string.IsNullOrEmpty(cacheCategories))
					{
						var categoriesConsumpTypes = await _consumpTypeService.GetCategoriesConsumpTypeByCity(idCity);
						idCategoryConsumpType = categoriesConsumpTypes.Data?.FirstOrDefault()?.Id;
					}
					else
					{
						idCategoryConsumpType = cacheCategories;
					}

				}
				// The category is saved back so the deal page filters by the same category as the
				// home page.
				_cache.Set(cacheKeyCategoryConsumpType, idCategoryConsumpType);
				// This is called even with a null category; a null Data is replaced by an empty
				// list when the model is built.
				var consumpTypesResponse = await _consumpTypeService.GetConsumpTypesByCategory(idCategoryConsumpType);
				List<CollectionResponse> collections = new List<CollectionResponse>();
				// Collections are only searched when there is a category; only the first page of 9
				// is requested, with empty search text.
				if (idCategoryConsumpType != null)
				{
					var searchCollectionRequest = new SearchCollectionRequest()
					{
						PageIndex = 1,
						PageSize = 9,
						IdCategoryConsumpType = idCategoryConsumpType,
						SearchText = ""
					};
					var collectionResponse = await _collectionService.SearchCollection(searchCollectionRequest);
					if (collectionResponse.IsSuccess)
					{
						collections = collectionResponse.Data.CollectionResponses;
					}
				}
				List<StoreResponse> storesHaveDeal = new List<StoreResponse>();
				List<StoreResponse> storesByCity = new List<StoreResponse>();
				List<DistrictResponse> districts = new List<DistrictResponse>();
				if (idCity != null)
				{
					var searchStoreRequest = new SearchStoreRequest()
					{
						PageIndex = 1,
						PageSize = 9,
						IdCity = idCity,
						IsDeal = true,
						IdCategoryConsumpType = idCategoryConsumpType
					};
					var storesHaveDealResponse = await _storeService.SearchStores(searchStoreRequest);
					if (storesHaveDealResponse.IsSuccess)
					{
						storesHaveDeal = storesHaveDealResponse.Data.Stores;
					}
					// The same request object is reused after the deal search has completed.
					// Clearing IsDeal drops the deal filter and the page size drops to 6, while
					// the city and category are kept.
					searchStoreRequest.IsDeal = null;
					searchStoreRequest.PageSize = 6;
					var storesByCityResponse = await _storeService.SearchStores(searchStoreRequest);
					if (storesByCityResponse.IsSuccess)
					{
						storesByCity = storesByCityResponse.Data.Stores;
					}
					var districtsResponse = await _provinceService.GetDistrictsByCity(idCity);
					if (districtsResponse.IsSuccess)
					{
						districts = districtsResponse.Data;
					}
				}

				// Any list whose search failed stays empty, so the page renders with those
				// sections blank instead of redirecting.
				var homePageView = new HomePageViewModel()
				{
					ConsumpTypesByCategoryConsumpType = consumpTypesResponse.Data ?? new List<ConsumpTypeResponse>(),
					CollectionsByCategoryConsumpType = collections,
					Stores = storesByCity,
					StoresHaveDeal = storesHaveDeal,
					Districts = districts,
					IdCity = idCity,
					IdCategoryConsumpType = idCategoryConsumpType
				};

				return View(homePageView);
			}
			catch (Exception ex)
			{
				// Any exception, including one from a null service result, ends on the error page
				// with its message.
				return RedirectToErrorPage(ex.Message);
			}
		}
	}
}
