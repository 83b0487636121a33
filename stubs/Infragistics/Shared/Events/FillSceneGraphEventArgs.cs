// Stand-in for the chart library class FillSceneGraphEventArgs (third-party chart library, not available).
using System;
using Infragistics.UltraChart.Core;

namespace Infragistics.UltraChart.Shared.Events
{
	/// <summary>
	/// Raised after the chart has built its scene, so handlers can add primitives of their own.
	/// </summary>
	public class FillSceneGraphEventArgs : EventArgs
	{
		private readonly SceneGraph _sceneGraph;

		public FillSceneGraphEventArgs(SceneGraph sceneGraph)
		{
			_sceneGraph = sceneGraph;
		}

		public SceneGraph SceneGraph
		{
			get { return _sceneGraph; }
		}
	}
}
