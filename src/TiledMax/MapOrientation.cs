namespace TiledMax
{
    /* Enum for map orientations that is globally reachable, needed as map props don't seem
     * to get accessed (or even carried over) outside of the mapping project proper
    */
    public enum MapOrientation
    {
        /// <summary>
        /// Usable without the mapping project's map properties.
        /// </summary>
        Orthogonal,
        Isometric
    }
}
