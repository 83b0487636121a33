/*
 * Serves data-access objects by interface type from one static container that the static
 * constructor fills once with an instance per DAL interface, so every GetDAL call for the same
 * type returns the same shared object.
 */
using ValteMex.Netflow.Common;
using ValteMex.Netflow.Web.DALInterfaces;
using ValteMex.Orion.NetFlow.DAL;
using ValteMex.Orion.NetFlow.Interfaces;

namespace ValteMex.Netflow.Web.DAL
{
    public class DALProvider : IDALProvider
    {
        private static ObjectsContainer _objectsContainer;
        private static DALProvider _instance;

        static DALProvider()
        {
            _objectsContainer = new ObjectsContainer();
            _objectsContainer.InsertObject(typeof(INetflowCollectorServicesDAL), new NetflowCollectorServicesDAL());
            _objectsContainer.InsertObject(typeof(IAllNetFlowSourcesDAL), new AllNetflowSourcesDAL());
            _objectsContainer.InsertObject(typeof(ILast25EventsDAL), new Last25EventsDAL());
            _objectsContainer.InsertObject(typeof(IUnknownTrafficEventsDAL), new UnknownTrafficEventsDAL());
            _objectsContainer.InsertObject(typeof (IAggregatedEntityDAL), new AggregatedEntityDAL());
            _instance = new DALProvider();
        }

        public static IDALProvider GetInstance()
        {
            return _instance;
        }
        
        public T GetDAL<T>()
        {
            // Lookup is keyed by T, which matches the interface types registered in the static
            // constructor.
            return _objectsContainer.GetObject<T>();
        }
    }
}
