using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

namespace ValteMex.Orion.NetFlow
{
	/// <summary>
	/// Holds NetFlow v9 templates keyed by exporter address, source ID and template ID, guarded by
	/// a ReaderWriterLock. Lookups and the per-exporter validity scan take the reader lock and
	/// UpdateTemplate takes the writer lock to add or replace an entry; each lock waits at most 250
	/// ms, and ReaderWriterLock throws ApplicationException when that wait times out.
	/// </summary>
	internal class V9TemplateCache
	{
		private readonly Dictionary<TemplateKey, V9Template> _templates = new Dictionary<TemplateKey, V9Template>();
		private readonly ReaderWriterLock _lock = new ReaderWriterLock();

		/// <summary>
		/// Two keys are equal only when all three fields match; Equals calls SourceAddress.Equals,
		/// so SourceAddress must not be null.
		/// </summary>
		private struct TemplateKey
		{
			public IPAddress SourceAddress;
			public uint SourceID;
			public ushort TemplateID;

			public override bool Equals(object obj)
			{
				if (!(obj is TemplateKey))
					return false;

				TemplateKey v9Key = (TemplateKey) obj;
				return SourceAddress.Equals(v9Key.SourceAddress)
				        && SourceID.Equals(v9Key.SourceID)
				        && TemplateID == v9Key.TemplateID;
			}

			public override int GetHashCode()
			{
				// Takes the first four address bytes as the low 32 bits, ORs SourceID into the
				// bits from 32 upward and TemplateID into the bits from 48 upward, then folds the
				// long to an int.
				long templateKeyHash = BitConverter.ToUInt32(SourceAddress.GetAddressBytes(), 0);
				templateKeyHash |= Convert.ToInt64(SourceID) << 32;
				templateKeyHash |= Convert.ToInt64(TemplateID) << 48;
				return templateKeyHash.GetHashCode();
			}
		}

		public bool HasValidTemplate(IPAddress sender)
		{
			_lock.AcquireReaderLock(250);
			try
			{
				// A linear scan of every entry, true as soon as any template from this sender
				// reports IsValid.
				foreach (var templ in _templates)
				{
					if (templ.Key.SourceAddress.Equals(sender) && templ.Value.IsValid)
						return true;
				}
			}
			finally
			{
				_lock.ReleaseReaderLock();
			}
			return false;
		}

		public bool TryGetTemplate(IPAddress sender, uint sourceID, ushort templateID, out V9Template template)
		{
			template = null;

			_lock.AcquireReaderLock(250);
			try
			{
				TemplateKey templateKey;
				templateKey.TemplateID = templateID;
				templateKey.SourceAddress = sender;
				templateKey.SourceID = sourceID;

				if (!_templates.ContainsKey(templateKey))
					return false;

				template = _templates[templateKey];
				return true;
			}
			finally
			{
				_lock.ReleaseLock();
			}
		}

		public void UpdateTemplate(V9Template template, IPAddress sender, uint sourceID)
		{
			TemplateKey templateKey;
			templateKey.SourceAddress = sender;
			templateKey.SourceID = sourceID;
			templateKey.TemplateID = template.TemplateID;

			_lock.AcquireWriterLock(250);
			try
			{
				// The indexer adds a new key or replaces the template already stored for the same
				// sender, source ID and template ID.
				_templates[templateKey] = template;
			}
			finally
			{
				_lock.ReleaseLock();
			}
		}
	}
}
