/*
 * Serves the store pages by combining API calls with values kept in the shared cache. DetailsStore
 * records the store it shows. Index builds a search from the current city, its saved filter and
 * its current category, and FilterStore saves a new filter for Index to read on its next call.
 * Every action turns a failed call or any exception into a redirect to the error page.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Mvc;
using FenvoLin.Base;
using FenvoLin.Models;
using FenvoLin.Models.ViewRequest;

namespace FenvoLin.Controllers
{
	/// <summary>
	/// The store page, which makes the store the current one for the cart, the stores of the current
	/// city with their filter, and a branch's stores.
	/// </summary>
	public class StoreController : BaseController
	{
		private readonly IStoreService _storeService;
		private readonly IProvinceService _provinceService;
		private readonly IConsumpTypeService _consumpTypeService;
		private readonly ICacheCustom _cache;
		public StoreController(IStoreService storeService, IProvinceService provinceService, IConsumpTypeService consumpTypeService, ICacheCustom cache, IHttpContextAccessor contextAccessor) : base(contextAccessor)
		{
			_storeService = storeService;
			_provinceService = provinceService;
			_consumpTypeService = consumpTypeService;
			_cache = cache;
		}
		public async Task<IActionResult> DetailsStore(string id)
		{
			try
			{
				var storeResponse = await _storeService.GetStoreById(id);
				if (!storeResponse.IsSuccess)
				{
					return RedirectToErrorPage(storeResponse.Message);
				}
				// Written only after the store loads, so a failed lookup leaves the previous
				// current store in place.
				_cache.Set("store-current", id);
				_cache.Set(CacheKey.CreateCacheKey("store-details", id), storeResponse.Data);
				// CartCurrent is null when no cart is cached for this store id.
				var detailsStoreView = new DetailsStoreViewModel()
				{
					Store = storeResponse.Data,
					CartCurrent = _cache.Get<OrderRequest>(CacheKey.CreateCacheKey("cart-current", id))
				};
				return View(detailsStoreView);
			}
			catch (Exception ex)
			{
				return RedirectToErrorPage(ex.Message);
			}
		}
		public async Task<IActionResult> Index(int page = 1)
		{
			try
			{
				var idCity = _cache.Get<string>("city-current");
				// With no saved filter, a blank FilterStoreViewRequest is used, so the search
				// carries that type's default values.
				var filter = _cache.Get<FilterStoreViewRequest>(CacheKey.CreateCacheKey("filter-store-request", idCity)) ?? new FilterStoreViewRequest();
				var idCategoryConsumpType = _cache.Get<string>(CacheKey.CreateCacheKey("category-consumptype-current", idCity));
				// Pages hold 12 stores, so page 3 asks for the third set of twelve.
				var searchStoreRequest = new SearchStoreRequest()
				{
					PageIndex = page,
					PageSize = 12,
					IdCity = idCity,
					IdCategoryConsumpType = idCategoryConsumpType,
					Districts = filter.idDistricts,
					ConsumpTypes = filter.idConsumpTypes,
					SearchText = filter.SearchText
				};
				var storesResponse = await _storeService.SearchStores(searchStoreRequest);
				var stores = new List<StoreResponse>();
				int noOfPages = 1;
				// A failed search still renders the page, with no stores and one page.
				if (storesResponse.IsSuccess)
				{
					stores = storesResponse.Data.Stores;
					noOfPages = storesResponse.Data.NoOfPages;
				}
				// Both lists are read for the same city and category as the search, and their Data
				// goes to the view whether or not the call succeeded.
				var districtsResponse = await _provinceService.GetDistrictsByCity(idCity);
				var consumpTypesResponse = await _consumpTypeService.GetConsumpTypesByCategory(idCategoryConsumpType);
				var storeWithFilterView = new StoreWithFilterViewModel(districtsResponse.Data, consumpTypesResponse.Data, stores,
					filter.idDistricts, filter.idConsumpTypes, filter.SearchText, noOfPages, page);
				return View(storeWithFilterView);
			}
			catch (Exception ex)
			{
				return RedirectToErrorPage(ex.Message);
			}
		}
		[HttpPost]
		public IActionResult FilterStore([FromBody] FilterStoreViewRequest filterStoreView)
		{
			try
			{
				// Kept per city; the client follows the returned URL so Index rereads it.
				var cacheKeyFilter = CacheKey.CreateCacheKey("filter-store-request", _cache.Get<string>("city-current"));
				_cache.Set(cacheKeyFilter, filterStoreView);
				return ResultJsonWithUrl(null, Url.Action("Index", "Store"));
			}
			catch (Exception ex)
			{
				return RedirectToErrorPage(ex.Message);
			}
		}
		/// <summary>
		/// The page number goes only to the view model; the API returns the whole branch on every
		/// call.
		/// </summary>
		public async Task<IActionResult> BranchStore(string idBranch, int page = 1)
		{
			try
			{
				var branchResponse = await _storeService.GetBranchStore(idBranch);
				if (!branchResponse.IsSuccess)
				{
					return RedirectToErrorPage(branchResponse.Message);
				}
				return View(new BranchStoreViewModel(branchResponse.Data, page));
			}
			catch (Exception ex)
			{
				return RedirectToErrorPage(ex.Message);
			}
		}
	}
}
