using System;
using System.Linq.Expressions;

namespace ValteMex.IPAM.BusinessObjects
{
	public partial class IPNode
	{
		#region IValidate Members

		/// <summary>
		/// A node is valid when IPAddress holds an IPv4 or IPv6 address.
		/// </summary>
		public bool IsValid
		{
			get
			{
				System.Net.IPAddress ip;
				return !String.IsNullOrEmpty(this.IPAddress) && System.Net.IPAddress.TryParse(this.IPAddress, out ip);
			}
		}

		public void Validate()
		{
			if (!this.IsValid)
				throw new ArgumentException(String.Format("'{0}' is not a valid IP address", this.IPAddress), "IPAddress");
		}

		#endregion

		#region Change tracking

		// The lambdas of this class's setters give the compiler no TObject to infer; these pin it.
		private void ChangePropertyValue<TProperty>(ref TProperty field, Expression<Func<IPNode, object>> property, TProperty value)
		{
			ChangePropertyValue<IPNode, TProperty>(ref field, property, value);
		}

		private bool IsStringPropertyDifferent(Expression<Func<IPNode, object>> property, string currentValue)
		{
			return IsStringPropertyDifferent<IPNode>(property, currentValue);
		}

		private bool IsPropertyDirty(Expression<Func<IPNode, object>> property)
		{
			return IsPropertyDirty<IPNode>(property);
		}

		#endregion
	}
}
