/*
 * Two process-wide static flags, both false until something sets them.
 */
namespace Common.Cache
{
    public static class Procesos
    {
        public static bool procesandoBatch { get; set; }
        public static bool procesandoBatchService { get; set; }
    }
}
