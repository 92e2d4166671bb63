/*
 * Triumph full-status response; adds no members to ProductFullStatusResponse.
 */
namespace Cascade.Model.DeviceCommunication
{
   public class TriumphFullStatusResponse : ProductFullStatusResponse
   {
   }
}
