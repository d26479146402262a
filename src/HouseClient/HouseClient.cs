/*
 * Declares delegate signatures for passing login results, grid rows, status text, house data and
 * images to Windows Forms controls, plus public delegates for adding captcha image rows and
 * removing failed-login accounts, and two enums for sort order and grid column kind.
 */
using System;
using System.Windows.Forms;
using HouseResource;
using HouseCommon;
using Gipmis.Client.Controls;
using HousePostCommon;
using System.Drawing;
using HouseClientHelper;
using DiskCommon;
namespace HouseClient
{
    #region UI更新定义
    delegate void LoginCallback(bool isLogin, string msg, Control con, bool isExit);
    delegate void RemoveGridRow(DataGridViewRow row);
    delegate void UpdateStatus(string text);
    internal delegate void AddHouseData(HouseData data);

    /// <summary>
    /// 设置图片控件窗体更新委托
    /// </summary>
    internal delegate void SetPicboxImage(PictureBox pb,Image img);
    #endregion


    #region 外部委托定义
    /// <summary>
    /// GridView中添加验证码图片对象
    /// </summary>
    public delegate void AddImageCodeRowDelegate(SiteUserInfoStatusObject obj, SiteUserInfo siteUser);

    /// <summary>
    /// 登录出错，移除掉当前账号
    /// </summary>
    public delegate void RemoveLoginErrorRow(SiteUserInfo siteUser);
    #endregion


    /// <summary>
    /// Sort direction with two values, Asc and Desc.
    /// </summary>
    public enum OrderType { Asc,Desc}
    /// <summary>
    /// Kind of cell a house grid column holds.
    /// </summary>
    public enum HouseColumnType { String, Image, ComboBox, Link };

}
