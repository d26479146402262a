using System;
using System.IO;
using HouseCommon;

namespace HouseClient.Tests.Globals
{
    /// <summary>
    /// Signs a throw-away user in (HouseGlobal.CurrentUser) and removes its folder afterwards.
    /// Tests that set HouseGlobal state share the "HouseGlobal" collection so they never run at once.
    /// </summary>
    internal sealed class UserScope : IDisposable
    {
        private readonly HouseUser _previous = HouseGlobal.CurrentUser;
        private readonly string _name;

        public UserScope(string city = "上海")
        {
            _name = "t_" + Guid.NewGuid().ToString("N");
            HouseGlobal.CurrentUser = new HouseUser { UserName = _name, City = city };
        }

        public void Dispose()
        {
            HouseGlobal.CurrentUser = _previous;
            string path = Path.Combine(Path.Combine(CityManager.CurrentPath, "Users"), _name);
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
        }
    }
}
