/*
 * Static holder for a shared IPureUIController; Instance is null until some caller assigns it, and
 * reassignment replaces it.
 */
namespace Client.Controller
{
    public class PureUIControllerSingleTon
    {
        private static IPureUIController _self;
        public static IPureUIController Instance
        {
            get
            {
                return _self;
            }
            set
            {
                _self = value;
            }
        }
    }
}
