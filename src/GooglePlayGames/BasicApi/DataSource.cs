namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The data source from which to get data - network only, or the local cache before falling back to the network.
    /// </summary>
    public enum DataSource
    {
        /// Read from the network and, if that fails, resort to a previously cached value.
        ReadCacheOrNetwork = 0,

        /// Pull the data over the network and update the cache with what is fetched.
        ReadNetworkOnly = 1
    }
}
