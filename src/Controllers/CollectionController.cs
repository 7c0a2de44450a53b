/*
 * Lists collections one page at a time, optionally narrowed to one IdCategoryConsumpType, and
 * shows a single collection. Index builds the first search request itself, MoreCollection passes a
 * request built by the client straight to the service and returns the result as JSON for further
 * pages, and DetailsCollection loads one collection by id. A failed service response does not stop
 * Index or DetailsCollection, which fall back to empty data, while a thrown exception goes to the
 * error page.
 */
using BLL.Common;
using BLL.Requests;
using BLL.Responses;
using BLL.Services;
using BLL.Services.Constracts;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using FenvoLin.Base;
using FenvoLin.Models;
using FenvoLin.Models.ViewRequest;

namespace FenvoLin.Controllers
{
    public class CollectionController : BaseController
    {
        private readonly ICollectionService _collectionService;
        public CollectionController(IHttpContextAccessor contextAccessor, ICollectionService collectionService) : base(contextAccessor)
        {
            _collectionService = collectionService;
        }

        public async Task<IActionResult> Index(string idCategoryConsumpType,int page = 1)
        {
            try
            {
                // PageSize is fixed at 12 here, whereas MoreCollection takes PageSize from the
                // client, so later pages line up only if the client sends the same size.
                var request = new SearchCollectionRequest()
                {
                     PageIndex = page,
                     PageSize = 12,
                     IdCategoryConsumpType = idCategoryConsumpType,
                };
                var response = await _collectionService.SearchCollection(request);
                var data = new List<CollectionResponse>();
                // When the search fails, the view gets an empty list and 0 pages rather than an
                // error.
                var noOfPages = 0;
                if (response.IsSuccess)
                {
                    data = response.Data.CollectionResponses;
                    noOfPages = response.Data.NoOfPages;
                }
                var viewModel = new CollectionIndexViewModel(noOfPages, page,data,idCategoryConsumpType);
                return View(viewModel);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }    
        }

        [HttpPost]
        public async Task<IActionResult> MoreCollection([FromBody] SearchCollectionRequest searchCollectionRequest)
        {
            try
            {
                var response = await _collectionService.SearchCollection(searchCollectionRequest);
                // The service response is returned as JSON whether or not it succeeded, so the
                // client must check IsSuccess.
                return Json(response);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }
        }


        public async Task<IActionResult> DetailsCollection(string idCollection,int page = 1)
        {
            try
            {
                var response = await _collectionService.GetDetailsCollection(idCollection);
                var data = new CollectionResponse();
                if (response.IsSuccess)
                {
                    data = response.Data;
                }
                // page plays no part in loading; it is only passed to CollectionDetailViewModel
                // together with the loaded collection.
                var viewModel = new CollectionDetailViewModel(page, data);
                return View(viewModel);
            }
            catch (Exception ex)
            {
                return RedirectToErrorPage(ex.Message);
            }    
        }
    }
}
