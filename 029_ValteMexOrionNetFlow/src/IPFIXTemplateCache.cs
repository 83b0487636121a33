using System;
using System.Collections.Generic;
using System.Net;

namespace ValteMex.Orion.NetFlow
{
    /// <summary>
    /// IPFIX templates by exporter address, observation domain and template ID. A template not refreshed
    /// within its lifetime has expired and is no longer found (RFC 7011, 8.4: over UDP, templates live
    /// only as long as the exporter keeps resending them).
    /// </summary>
    internal class IPFIXTemplateCache
    {
        /// <summary>Lifetime of a template that is not resent.</summary>
        public static readonly TimeSpan DefaultLifetime = TimeSpan.FromMinutes(30);

        private readonly Dictionary<Tuple<IPAddress, uint, ushort>, KeyValuePair<DateTime, IPFIXTemplate>> _templates =
            new Dictionary<Tuple<IPAddress, uint, ushort>, KeyValuePair<DateTime, IPFIXTemplate>>();
        private readonly TimeSpan _lifetime;
        private readonly Func<DateTime> _now;

        public IPFIXTemplateCache()
            : this(DefaultLifetime, () => DateTime.UtcNow)
        {
        }

        public IPFIXTemplateCache(TimeSpan lifetime, Func<DateTime> now)
        {
            _lifetime = lifetime;
            _now = now;
        }

        /// <summary>Stores the template, replacing one with the same key, and starts its lifetime anew.</summary>
        public void UpdateTemplate(IPFIXTemplate template, IPAddress sender, uint observationDomainId)
        {
            lock (_templates)
                _templates[Tuple.Create(sender, observationDomainId, template.TemplateID)] = new KeyValuePair<DateTime, IPFIXTemplate>(_now(), template);
        }

        /// <summary>False when no template has the key or it has expired; an expired one is dropped.</summary>
        public bool TryGetTemplate(IPAddress sender, uint observationDomainId, ushort templateId, out IPFIXTemplate template)
        {
            var key = Tuple.Create(sender, observationDomainId, templateId);
            lock (_templates)
            {
                KeyValuePair<DateTime, IPFIXTemplate> entry;
                if (_templates.TryGetValue(key, out entry))
                {
                    if (_now() - entry.Key <= _lifetime)
                    {
                        template = entry.Value;
                        return true;
                    }
                    _templates.Remove(key);
                }
            }
            template = null;
            return false;
        }
    }
}
