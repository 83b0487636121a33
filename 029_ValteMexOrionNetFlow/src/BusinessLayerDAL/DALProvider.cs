/*
 * Serves data-access objects by interface type from one static container, filled once in the
 * static constructor; every instance that GetInstance returns shares that container.
 */
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow.BusinessLayerDAL
{
    public class DALProvider : ValteMex.Netflow.Common.IDALProvider
    {
        private static ValteMex.Netflow.Common.ObjectsContainer _objectsContainer;
        
        static DALProvider()
        {
            _objectsContainer = new ObjectsContainer();    
            _objectsContainer.InsertObject(typeof(ICollectorServicesDAL),new CollectorServicesDAL());
        }

        public static IDALProvider GetInstance()
        {
            return new DALProvider();
        }

        public T GetDAL<T>()
        {
            // Looks up by type: GetDAL<ICollectorServicesDAL>() gives the registered
            // CollectorServicesDAL.
            return _objectsContainer.GetObject<T>();
        }
    }
}
