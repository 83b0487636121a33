using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;

namespace ValteMex.Orion.Web.UI.Localizer
{
	class WebFileQueued
	{
		public string Url;
		public PathResolver.MarkupItemType type;

		/// <summary>
		/// Position in which the include was queued; the default order is derived from it.
		/// </summary>
		private readonly int _ord;

		private bool _dontRender = false;
		private long _order = 0;
		private OrionInclude.Section _section = OrionInclude.Section.Unspecified;
		private List<string> _injections = null;

		public bool DontRender
		{
			get { return _dontRender; }
		}

		public long Order
		{
			get { return _order; }
		}

		public OrionInclude.Section Section
		{
			get { return _section; }
		}

		public IEnumerable<string> PostInjections
		{
			get { return _injections ?? Enumerable.Empty<string>(); }
		}

		private WebFileQueued()
		{
			// disables creating empty
		}

		/// <summary>
		/// Starting at order 0 gives each file a default order of 10000 * (ord + 1), e.g. ord 2
		/// -&gt; 30000.
		/// </summary>
		public WebFileQueued(int ord)
		{
			_ord = ord;
			_section = OrionInclude.Section.Unspecified;
			SetOrder(0);
		}

		public void AddPostInjection(string javascript)
		{
			if (_injections != null)
			{
				if (_injections.Contains(javascript))
					return;
			}
			else
			{
				_injections = new List<string>();
			}

			_injections.Add(javascript);
		}

		/// <summary>
		/// Sets order of element. Order of 0 is reserved to decide order after all
		/// elements are added and they are ordered by the order in which they were 
		/// added. Elements added after this are rendered at the beginning/end by 
		/// explicit "beforeend" order.
		/// </summary>
		/// <param name="order"></param>
		public void SetOrder(long order)
		{
			// A value of 0 keeps an order that is already set. long.MaxValue pushes the file to
			// the end while keeping queue order among such files, e.g. ord 3 -> MaxValue - 9997.
			switch (order)
			{
				case 0:
					if (_order == 0)
						_order = 100*100 + 100*100*_ord;
					break;
				case long.MaxValue:
					_order = long.MaxValue - 100*100 + _ord;
					break;
				default:
					_order = order;
					break;
			}
		}

		public void SetSection(OrionInclude.Section section)
		{
			// Sections only move later: once Top, the section never changes, and Bottom cannot
			// override Middle. Unspecified never overwrites.
			if (
				section == OrionInclude.Section.Unspecified
				|| _section == OrionInclude.Section.Top
				|| (section == OrionInclude.Section.Middle && _section == OrionInclude.Section.Top)
				|| (section == OrionInclude.Section.Bottom
				    && (_section == OrionInclude.Section.Top || _section == OrionInclude.Section.Middle)))
				return;

			_section = section;
		}

		public void SetDontRender()
		{
			_dontRender = true;
		}

	}
}
