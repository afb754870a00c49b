/*
 * Returns a stored document to an authenticated caller as a file download. The file is found under
 * the application's Documents folder by three route values in turn: the id as a folder, then
 * ScreenName as a folder, then FileName. The fully resolved path must still begin with the
 * Documents folder. Otherwise the request fails with FileNotFoundException before any file is
 * read.
 */
using AutoMapper.QueryableExtensions;
using Fenvovan.Filters;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using System;
using System.IO;

namespace Fenvovan.Controllers
{
    [Authorize]
    [Route("api/[controller]")]
    [ApiController]
    public class DownloadController : Controller
    {
        private readonly Queries.IOrganizationQueryProcessor _query;
        private readonly Maps.IAutoMapper _mapper;
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly IHttpContextAccessor _httpContextAccessor;
        public IConfiguration _Configuration { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="query"></param>
        /// <param name="mapper"></param>
        /// <param name="configuration"></param>
        public DownloadController(Queries.IOrganizationQueryProcessor query, Maps.IAutoMapper mapper, IConfiguration configuration, IWebHostEnvironment hostingEnvironment, IHttpContextAccessor httpContextAccessor)
        {
            _query = query;
            _mapper = mapper;
            this._Configuration = configuration;
            this._hostingEnvironment = hostingEnvironment;
            this._httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// GET: File Download
        /// </summary>
        /// <param name="id"></param>        
        /// <param name="ScreenName"></param>
        /// <param name="FileName"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("DownloadPdfFile/{id}/{ScreenName}/{FileName}")]
        public FileContentResult DownloadPdfFile(int id, string ScreenName, string FileName)
        {
            // GetFullPath normalises the base, so the later prefix check compares two fully
            // resolved paths.
            var documentsPath = Path.GetFullPath(_hostingEnvironment.ContentRootPath + @"\Documents\");
            // Path.Combine joins the file name as the upload did: with "\" on Windows, "/" elsewhere.
            var filePath = Path.GetFullPath(Path.Combine(documentsPath + id.ToString() + @"\" + ScreenName, FileName));

            // Resolving first and then checking the prefix rejects names that climb out with "..".
            // For example, FileName "..\..\..\x" under id 5 and screen S resolves to the content
            // root, outside Documents, and throws.
            if (!filePath.StartsWith(documentsPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new FileNotFoundException("File not found.", FileName);
            }

            // The whole file is read into memory at once. A file that is absent at this point
            // surfaces as the read's own exception.
            var file = System.IO.File.ReadAllBytes(filePath);

            // The file is sent as generic binary, with FileName as the download name, whatever its
            // real type.
            return (File(file, "application/octet-stream", FileName));

        }
    }
}
