/*
 * Builds a user's notification list and dismisses notifications, each time through a short-lived
 * business-layer proxy whose exceptions go to the class log. GetNotificationMessages keeps the
 * types the user's roles allow that have a nonzero item count, and fills each message's text and
 * link according to the type's DisplayAs mode. The icon and title helpers summarise such a list: a
 * single message speaks for itself, while several share a severity-ranked icon and a common title.
 */
namespace ValteMex.Orion.Web
{
	using System.Collections.Generic;
	using System;
	using System.Linq;
	using ValteMex.Orion.Core.Common;
	using ValteMex.Orion.Core.Common.Models;
	using ValteMex.Orion.Common;
	using ValteMex.Orion.Core.Common.Enums;
	using ValteMex.Logging;
	using ValteMex.Orion.Core.Strings;

	public class NotificationItemsManager
	{
		private static readonly Log _log = new Log();

		private static void BusinessLayerExceptionHandler(Exception ex)
		{
			_log.Error(ex);	
		}

		/// <summary>
		/// Access is granted when any one required role is among the user's roles, so an empty
		/// requiredRoles collection yields false.
		/// </summary>
		public static bool CheckPermissions(
			ICollection<NotificationItemType.Roles> userRoles,
			ICollection<NotificationItemType.Roles> requiredRoles)
		{
			foreach (var role in requiredRoles)
			{
				if (userRoles.Contains(role))
				{
					return true;
				}
			}

			return false;
		}

		public static List<INotificationMessage> GetNotificationMessages(ICollection<NotificationItemType.Roles> userRoles)
		{
			if (userRoles == null)
			{
				throw new ArgumentNullException("userRoles");
			}

			var result = new List<INotificationMessage>();

			using (var proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
			{
				var notificationTypes = proxy.GetNotificationItemTypes();
				var availableNotificationItemsCount = proxy.GetAvailableNotificationItemsCounts();

				foreach (var type in notificationTypes)
				{
					// && binds tighter than ||, so this reads: the user holds a required role, or
					// the server is a demo server and the type name is Blog or ScheduledDiscovery,
					// compared ignoring case.
					if (CheckPermissions(userRoles, type.RequiredRoles) || OrionConfiguration.IsDemoServer && (type.TypeName.Equals("Blog", StringComparison.OrdinalIgnoreCase) || type.TypeName.Equals("ScheduledDiscovery", StringComparison.OrdinalIgnoreCase)))
					{
						int count;
						// A type missing from the counts dictionary leaves count at 0 and is
						// skipped like a type with no items.
						availableNotificationItemsCount.TryGetValue(type.Id, out count);
						if (count == 0)
						{
							continue;
						}

						var messageItem = new NotificationMessage
												{
													TypeId = type.Id,
													TypeName = type.TypeName,
													TypeDescription = type.Description,
													ImageLink = type.Icon,
													ItemsCount = count,
													DetailsPageLinkCaption = string.IsNullOrEmpty(type.DetailsCaption) ? Resources.LIBCODE_PCC_7 : type.DetailsCaption
												};

						switch (type.DisplayAs)            
						{                
							case NotificationTypeDisplayAs.OneItemOnlyByLastDate:                    
								{                        
									messageItem.Message = type.Caption;                        
									messageItem.DetailsPageLink = type.DetailsUrl;
									break;
								}                
							case NotificationTypeDisplayAs.OneMessageForAllItems:                    
								{                        
									// Caption is a format string that takes the count, e.g. "{0}
									// new items" with 3 items becomes "3 new items".
									string caption = string.Format(type.Caption, messageItem.ItemsCount);
									// A single maintenance-renewal item instead names the product
									// of the latest renewal's module, or uses
									// Resources.LIBCODE_PCC_9 when ModulesCollector returns no
									// module for its product tag.
									if (type.Id == MaintenanceRenewalItem.MaintenanceRenewalsTypeGuid && messageItem.ItemsCount == 1)
									{
										var item = proxy.GetLatestMaintenanceRenewalItem();
										var module = ModulesCollector.GetModuleInfo(item.ProductTag);

										caption = module != null ? string.Format(Resources.LIBCODE_PCC_8, module.ProductName) : Resources.LIBCODE_PCC_9;
									}

									messageItem.Message = caption;                        
									messageItem.DetailsPageLink = type.DetailsUrl;
									break;
								}                
							case NotificationTypeDisplayAs.Each:                    
								{
									// Per-item mode shows the latest item's title and URL and
									// marks the message for acknowledgement by item id; when no
									// item comes back, the message is still added with Message and
									// DetailsPageLink unset.
									var notification = proxy.GetLatestNotificationItemByType(type.Id);
									if (notification != null)                        
									{                            
										messageItem.NotificationId = notification.Id;                            
										messageItem.AcknowledgeByItemId = true;
										messageItem.Message = notification.Title;                            
										messageItem.DetailsPageLink = notification.Url;
									}

									break;
								}                
							default:                    
								{                        
									// The exception leaves the whole method, so one unhandled mode
									// loses the entire list.
									throw new Exception("Unsupported NotificationTypeDisplayAs value");                   
								}            
						}  
						result.Add(messageItem);
					}
				}
			}

			return result;
		}


		/// <summary>
		/// With zero or several messages, the first link containing "error" wins, then "warn"; e.g.
		/// for a-warn.gif and b-error.gif the error icon is returned, and with neither the info
		/// icon is used.
		/// </summary>
		public static string GetNotificationImageLink(IList<INotificationMessage> notificationMessages)
		{
			if (notificationMessages.Count == 1)
			{
				return notificationMessages[0].GetImageLink();
			}

			INotificationMessage errorImageNotificationMessage = ImageLinkContains(notificationMessages, "error");
			if (errorImageNotificationMessage != null)
			{
				return errorImageNotificationMessage.GetImageLink();
			}

			INotificationMessage warningImageNotificationMessage = ImageLinkContains(notificationMessages, "warn");
			if (warningImageNotificationMessage != null)
			{
				return warningImageNotificationMessage.GetImageLink();
			}

			return "/Orion/images/Info-Notification.gif";
		}

		/// <summary>
		/// Matching is a case-insensitive substring test in list order, and messages whose image
		/// link is null or empty are skipped.
		/// </summary>
		internal static INotificationMessage ImageLinkContains(IList<INotificationMessage> notificationMessages, string snippet)
		{
			ValteMex.Common.Utility.ParameterCheck.IsNotNull(notificationMessages, "notificationMessages", "parameter can't be null");
			ValteMex.Common.Utility.ParameterCheck.IsNonEmptyString(snippet, "snippet");

			return notificationMessages.FirstOrDefault(n => !String.IsNullOrEmpty(n.GetImageLink()) && n.GetImageLink().IndexOf(snippet, 0, StringComparison.InvariantCultureIgnoreCase) != -1);
		}

		public static string GetNotificationImageLinkTitle(IList<INotificationMessage> notificationMessages)
		{
			if (notificationMessages.Count == 1)
			{
				return notificationMessages[0].GetTypeDescription();
			}

			return Resources.LIBCODE_PCC_10;
		}

		/// <summary>
		/// Each dismiss method opens its own proxy for a single acknowledge call and disposes it
		/// when the using block ends.
		/// </summary>
		public static void DismissMessageByType(string userName, Guid typeId, DateTime createdBefore)
		{
			using (var proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
			{
				proxy.AcknowledgeNotificationItemsByType(typeId, userName, createdBefore);
			}
		}

		public static void DismissMessageById(string userName, Guid notificationId, DateTime createdBefore)
		{
			using (var proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
			{
				proxy.AcknowledgeNotificationItem(notificationId, userName, createdBefore);
			}
		}

		public static void DismissAllMessages(string userName, DateTime createdBefore)
		{
			using (var proxy = CoreBusinessLayerProxy.CreateCoreBusinessLayerProxy(BusinessLayerExceptionHandler))
			{
				proxy.AcknowledgeAllNotificationItems(userName, createdBefore);
			}
		}
	}
}
