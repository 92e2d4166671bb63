namespace Cascade.Model.DeviceCommunication
{
    /// <summary>
    /// Makes the communicator a module talks to its device through; the product starts polling on
    /// it and follows its connection events.
    /// </summary>
    public static class DeviceCommunicatorFactory
    {
        public static DeviceCommunicator MakeCommunicatorForProduct(Product product)
        {
            DeviceCommunicator communicator = new DeviceCommunicator(product);
            product.ProductInit(communicator);
            return communicator;
        }
    }
}
