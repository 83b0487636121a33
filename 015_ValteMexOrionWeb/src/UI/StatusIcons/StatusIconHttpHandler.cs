/*
 * HTTP handler that streams a status icon image chosen from the request parameters entity, status,
 * size, id and hint. With an explicit hint, StatusIconProvider resolves the path directly.
 * Otherwise, a node with a positive id gets a hint derived from its computed child status, and
 * anything still unresolved falls back to a plain lookup. When no existing file is found, nothing
 * is written. A "cb" parameter turns on two hours of caching.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using ValteMex.Orion.Web.DAL;

namespace ValteMex.Orion.Web.UI.StatusIcons
{
    public class StatusIconHttpHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            string entity = context.Request.Params["entity"];
            // Only the presence of "cb" matters; its value is ignored.
            bool clientCache = (context.Request.Params["cb"] != null);

            int status;
            // TryParse sets the out value to 0 on failure, so a missing or non-numeric status or
            // id becomes 0.
            Int32.TryParse(context.Request.Params["status"], out status);

            int id;
            Int32.TryParse(context.Request.Params["id"], out id);

            StatusIconSize size;
            // Enum.Parse throws ArgumentException, or its subclass ArgumentNullException, for an
            // unknown or missing name, so both cases fall back to Small.
            try { size = (StatusIconSize)Enum.Parse(typeof(StatusIconSize), context.Request.Params["size"], true); }
            catch (ArgumentException) { size = StatusIconSize.Small; }

            var hint = context.Request.Params["hint"];
            string filePath = null;

            if (hint != null)
            {
                filePath = StatusIconProvider.Instance.GetImagePath(entity, status, size, hint);
            }
            else
            {
                if (entity == "Orion.Nodes" && id > 0)
                {
                    // NodeStatus with subnodes
                    int? viewId = null;
                    int temp;
                    // A missing or non-numeric viewid leaves viewId null rather than failing the
                    // request.
                    if (!string.IsNullOrEmpty(context.Request.Params["viewid"])
                        && Int32.TryParse(context.Request.Params["viewid"], out temp))
                    {
                        viewId = temp;
                    }

                    using (var statusDal = new NodeChildStatusDAL())
                    {
                        int childStatus = statusDal.GetComputedChildStatus(id, viewId);
                        // The out argument replaces status, so the adjusted status is used both
                        // here and in the plain fallback lookup below.
                        var nodeStatusHint = NodeIconFactory.GetNodeIconHint(status, childStatus, out status);
                        filePath = StatusIconProvider.Instance.GetImagePath(entity, status, size, nodeStatusHint);
                    }
                }
                // Reached for non-node entities, for ids of 0 or less, and when the node-hint
                // lookup returned null.
                if (filePath == null)
                {
                    filePath = StatusIconProvider.Instance.GetImagePath(entity, status, size);
                }
            }

            // The provider's path is appended directly to the physical application path for this
            // existence check, then passed unchanged to WriteFile.
            if (string.IsNullOrEmpty(filePath) || !File.Exists(context.Request.PhysicalApplicationPath + filePath))
                return;

            // An unrecognised extension leaves the content type as an empty string.
            string extension = (Path.GetExtension(filePath) ?? "").ToLowerInvariant();
            string contentType = "";
            switch (extension)
            {
                case ".gif":
                    contentType = "image/gif";
                    break;
                case ".jpg":
                case ".jpeg":
                    contentType = "image/jpeg";
                    break;
                case ".png":
                    contentType = "image/png";
                    break;
                case ".bmp":
                    contentType = "image/bmp";
                    break;
            }

            if (clientCache)
            {
                context.Response.Cache.SetExpires(DateTime.Now.AddHours(2));
                context.Response.Cache.SetCacheability(HttpCacheability.ServerAndPrivate);
                context.Response.Cache.SetOmitVaryStar(true);
            }

            context.Response.ContentType = contentType;
            context.Response.WriteFile(filePath);
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
