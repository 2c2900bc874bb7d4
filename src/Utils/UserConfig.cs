using System;
using System.Threading.Tasks;

namespace 启动程序.Utils
{
    /// <summary>
    /// The licence of this copy. Activation is not part of this program: nothing here sets the
    /// expiry time, so the copy counts as expired until an activation sets one that lies ahead.
    /// </summary>
    public static class UserConfig
    {
        public static DateTime? ExpireTime { get; set; }

        public static Task<bool> IsExpire()
        {
            return Task.FromResult(!(UserConfig.ExpireTime.HasValue && UserConfig.ExpireTime.Value > DateTime.Now));
        }
    }

    /// <summary>
    /// Whether the shop is bound to this copy. Binding is not part of this program, so it stays
    /// false until one sets it.
    /// </summary>
    public static class BindShops
    {
        public static bool IsBindShop { get; set; }
    }
}
