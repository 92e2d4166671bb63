/*
 * A device that is polled asynchronously through a task returned by Poll.
 */
using System.Threading.Tasks;

namespace Cascade.Model
{
    public interface IDevicePoller
    {
        Task Poll();
    }
}
