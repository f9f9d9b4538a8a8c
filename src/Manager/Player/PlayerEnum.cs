/*
 * Scene kinds, numbered from Home = 1, and whether the user is a tourist or a Google user.
 */
namespace App.Scripts.Custom.Manager.Player
{
    public enum SceneType
    {
        Home=1,
        Play,
        Loading,
        Result,
    }

    public enum UserMode
    {
        TouristUser, //游客用户
        GoogleUser //使用google账号的用户
    }
}
