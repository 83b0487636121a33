/*
 * Resource host whose NetflowObject is a NetflowConversation. The base property and the
 * INetflowConversationProvider property share one field, so setting either one changes both.
 */
using ValteMex.Orion.NPM.Web;

namespace ValteMex.Netflow.Web.UI
{
    public class ConversationResourceHost : NetflowResourceHostBase, INetflowConversationProvider
    {
        private NetflowConversation _conversation;

        #region INetflowConversationProvider Members

        public NetflowConversation NetflowConversation
        {
            get
            {
                return _conversation;
            }
            set
            {
                _conversation = value;
            }
        }

        #endregion
        
        
        public override NetflowObject NetflowObject
        {
            get
            {
                return NetflowConversation;
            }
            set
            {
                // Assigning any other non-null NetflowObject type throws InvalidCastException;
                // null passes through.
                NetflowConversation = (NetflowConversation)value;
            }
        }
    }
}
