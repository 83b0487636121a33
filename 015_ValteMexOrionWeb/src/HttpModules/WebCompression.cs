/*
 * Lets an IIS-hosted site turn response compression off for some requests. Init reads a
 * "sw.web.compression" section from a separately persisted config file and from the web
 * application's own config. It takes the static and dynamic enable flags from the persisted file
 * only, and merges the exclusion URLs from both files. Init attaches OnBeginRequest only when at
 * least one kind of compression is enabled and the host is either major version 6 or has
 * exclusions. OnBeginRequest marks a request with a "Content-Encoding: identity" header when its
 * path is excluded. On a version-6 host with dynamic compression off, script extensions are marked
 * too.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Diagnostics;

using ValteMex.Logging;
using ValteMex.Orion.Core.Common.Configuration;

using System.Web;
using System.Web.Configuration;

namespace ValteMex.Orion.Web.HttpModules
{
    public class WebCompression : IHttpModule
   {
      #region Private Fields

      private const string _modulename = "Web compression module";

      private static readonly Log _Log = new Log ();

      /// <summary>
      /// Holds the exclusion paths merged from both config sections; only the keys matter. The
      /// comparer makes "/Orion/A.aspx" and "/orion/a.ASPX" count as one entry.
      /// </summary>
      private Dictionary<string, bool> _exclusions = new Dictionary<string, bool> (StringComparer.OrdinalIgnoreCase);
      private bool _isIIS6;
      private bool _staticEnabled;
      private bool _dynamicEnabled;

      #endregion

      #region Private Methods

      private bool isIIS6 ()
      {
         try
         {
            // Compares the major file version of the hosting process's main executable with 6.
            return Process.GetCurrentProcess ().MainModule.FileVersionInfo.FileMajorPart == 6;
         }
         catch (Exception)
         {
            // If the process module or its version can't be read, the host is treated as version
            // 6.
            return true;
         }
      }

      public void Init (HttpApplication application)
      {
         _isIIS6 = isIIS6 ();

         ExeConfigurationFileMap ecfm = new ExeConfigurationFileMap ();
         ecfm.ExeConfigFilename = Path.Combine (
            WebCompressionSection.GetPersistentConfigFolder (),
            WebCompressionSection.GetPersistentConfigFile ());
         Configuration config = ConfigurationManager.OpenMappedExeConfiguration (ecfm, ConfigurationUserLevel.None);
         WebCompressionSection ws = config.GetSection ("sw.web.compression") as WebCompressionSection;

         WebCompressionSection ws2 = WebConfigurationManager.GetWebApplicationSection ("sw.web.compression") as WebCompressionSection;

         // Both rules come from the persisted file only; the web application section adds nothing
         // but exclusions.
         WebCompressionRule rs = WebCompressionSection.GetRule (ws, "static.IIS6");
         WebCompressionRule rd = WebCompressionSection.GetRule (ws, "dynamic.IIS6");

         _Log.DebugFormat ("{0}, {1}: {2}", _modulename, rs.Name, rs.ToString ("XML"));
         _Log.DebugFormat ("{0}, {1}: {2}", _modulename, rd.Name, rd.ToString ("XML"));

         // A rule whose Enable is unset counts as disabled.
         _staticEnabled = rs.Enable ?? false;
         _dynamicEnabled = rd.Enable ?? false;

         if (!_staticEnabled && !_dynamicEnabled)
         {
            _Log.Debug (_modulename + ": disabled, as static and dynamic compression is disabled.");
            return;
         }

         if (_staticEnabled && _dynamicEnabled)
         {
            _Log.DebugFormat (_modulename + ": static and dynamic compression is enabled.");
         }
         else if (_staticEnabled)
         {
            _Log.DebugFormat (_modulename + ": static compression is enabled.");
         }
         else
         {
            _Log.DebugFormat (_modulename + ": dynamic compression is enabled.");
         }

         if (ws != null && ws.Exclusions != null)
         {
            foreach (WebCompressionExclusion e in ws.Exclusions)
            {
               // Indexer assignment rather than Add, so a URL listed twice, or in both sections,
               // doesn't throw.
               _exclusions[e.Url] = true;
            }
         }
         if (ws2 != null && ws2.Exclusions != null)
         {
            foreach (WebCompressionExclusion e in ws2.Exclusions)
            {
               _exclusions[e.Url] = true;
            }
         }

         // Without the version-6 extension check and without exclusions, OnBeginRequest could
         // never mark a request, so no handler is attached.
         if (!_isIIS6 && _exclusions.Count == 0)
         {
            _Log.Debug (_modulename + ": disabled. IIS6 and no exclusions.");
            return;
         }

         application.BeginRequest += OnBeginRequest;
      }

      private void OnBeginRequest (object sender, EventArgs e)
      {
         var app = (HttpApplication) sender;
         var ctx = app.Context;
         HttpRequest rq = ctx.Request;

         bool disable = false;
         string relativePath = rq.Url.AbsolutePath;

         // Runs only on a version-6 host where dynamic compression is disabled.
         if (_isIIS6 && !_dynamicEnabled)
         {
            // IIS6 does not work well for dynamically generated outputs 
            int p = relativePath.LastIndexOf ('.');
            if (p >= 0)
            {
               // Takes the text after the last dot in the path; "/Orion/Default.ASPX" gives
               // "aspx", which matches below. A path with no dot is skipped.
               string extension = relativePath.Substring (p + 1).ToLowerInvariant ();
               switch (extension)
               {
                  case "asp":
                  case "aspx":
                  case "ashx":
                  case "asmx":
                     disable = true;
                     break;
               }
            }
         }

         if (!disable)
         {
            // Exact match on the URL's AbsolutePath, so a query string never affects the lookup;
            // only the comparer's case folding loosens it.
            disable = _exclusions.ContainsKey (relativePath);
         }

         if (disable)
         {
            _Log.DebugFormat (_modulename + ": disabled compression for '{0}'.", relativePath);
            ctx.Response.AddHeader ("Content-Encoding", "identity");
         }
      }

      #endregion

      #region IHttpModule Members

      public void Dispose ()
      {
      }

      #endregion
   }
}
