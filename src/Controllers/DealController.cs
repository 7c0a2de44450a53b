/*
 * Shows the stores that have deals in a city, 12 to a page, filtered by the district selection and
 * category held in the cache for that city. The city comes from the query or from the
 * "city-current" entry that HomeController.Index writes. FilterStoreByDistricts saves a district
 * selection under the same city-keyed entry that Index reads, then returns the Index URL. Index
 * reloads with the saved filter. MoreDeal fetches further pages as JSON, using whatever paging and
 * districts the request body carries.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using FenvoLin.Base;
using FenvoLin.Models;
using FenvoLin.Models.ViewRequest;

namespace FenvoLin.Controllers
{
	public class DealController : BaseController
	{
		private readonly IStoreService _storeService;
		private readonly IProvinceService _provinceService;
		private readonly ICacheCustom _cache;
		public DealController(IStoreService storeService, IProvinceService provinceService, ICacheCustom memoryCache, IHttpContextAccessor contextAccessor) : base(contextAccessor)
		{
			_storeService = storeService;
			_provinceService = provinceService;
			_cache = memoryCache;
		}
		public async Task<IActionResult> Index(string? idCity, int page = 1)
		{
			try
			{
				// The null-forgiving operator only silences the compiler, so if nothing is cached
				// under "city-current" the city stays null.
				idCity = idCity ?? _cache.Get<string>("city-current")!;
				// The district filter is kept per city, as the category is.
				var cacheKeyDistricts = CacheKey.CreateCacheKey("districts-city-current-request", idCity);
				// This is null until FilterStoreByDistricts has stored a selection for this city;
				// it is passed as is to both the search and the view model.
				var idDistrictsRequest = _cache.Get<List<string>>(cacheKeyDistricts)!;
				var cacheKeyCategoryConsumpType = CacheKey.CreateCacheKey("category-consumptype-current", idCity);
				var idCategoryConsumpType = _cache.Get<string>(cacheKeyCategoryConsumpType)!;
				var searchStoreRequest = new SearchStoreRequest()
				{
					PageIndex = page,
					PageSize = 12,
					IdCity = idCity,
					IsDeal = true,
					Districts = idDistrictsRequest,
					IdCategoryConsumpType = idCategoryConsumpType
				};
				var storesResponse = await _storeService.SearchStores(searchStoreRequest);
				var storesDeal = new List<StoreResponse>();
				// A failed search is not an error here: the page renders an empty list with one
				// page.
				int noOfPages = 1;
				if (storesResponse.IsSuccess)
				{
					storesDeal = storesResponse.Data.Stores;
					noOfPages = storesResponse.Data.NoOfPages;
				}
				var districtsResponse = await _provinceService.GetDistrictsByCity(idCity);
				// The selected district ids go into the view with the full district list, so the
				// filter control can show the current selection.
				var storeHaveDealView = new StoreHaveDealViewModel(storesDeal, districtsResponse.Data, idDistrictsRequest, noOfPages, page);
				return View(storeHaveDealView);
			}
			catch (Exception ex)
			{
				return RedirectToErrorPage(ex.Message);

			}
		}
		public IActionResult FilterStoreByDistricts([FromBody] FilterStoreViewRequest filterStoreView)
		{
			try
			{
				// The key must match the one Index builds, so the selection applies to whichever
				// city is cached as current when this is posted, not to a city in the body.
				var cacheKeyDistricts = CacheKey.CreateCacheKey("districts-city-current-request", _cache.Get<string>("city-current"));
				_cache.Set(cacheKeyDistricts, filterStoreView.idDistricts);
				var urlAction = Url.Action("Index", "Deal");
				// The reply is JSON carrying the Index URL rather than a redirect, since the
				// request arrives with a JSON body.
				return ResultJsonWithUrl(null, urlAction);
			}
			catch (Exception ex)
			{
				return RedirectToErrorPage(ex.Message);
			}
		}
		[HttpPost]
		public async Task<IActionResult> MoreDeal([FromBody] SearchStoreRequest searchStoreRequest)
		{
			try
			{
				// IsDeal is forced on, so this endpoint only ever searches deal stores; page size
				// and districts are taken from the body unchanged.
				searchStoreRequest.IsDeal = true;
				searchStoreRequest.IdCity = searchStoreRequest.IdCity ?? _cache.Get<string>("city-current")!;
				ApiResponse<SearchStoreResponse> response = await _storeService.SearchStores(searchStoreRequest);
				return Json(response);
			}
			catch(Exception ex)
			{
				return RedirectToErrorPage(ex.Message);
			}
		}
	}
}
