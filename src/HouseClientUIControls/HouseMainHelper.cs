/*
 * Provides the WinForms entry points for exporting and importing house listings. ShowExportDialog
 * picks the list, loading all local houses when given null, and routes it through
 * CouldHelper.DownloadList in CouldDisk save mode before opening the export dialog. Export and
 * CopyToClip render listings as text through CreateHouseInfo, one line per house with the chosen
 * fields. Import opens the same dialog in import mode, passing it a refresh handler and a control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Drawing;

namespace HouseClientUIControls
{
    public class HouseMainHelper
    {
        /// <summary>
        /// 弹出框，展现房源导出
        /// </summary>
        /// <param name="houseList"></param>
        public static void ShowExportDialog(List<HouseClient.HouseData> houseList,Icon icon)
        {
            int resultCount = 0;
            string text = string.Empty;
            // A null list means every listing. In CouldDisk mode this is refused with a notice;
            // otherwise all local houses are loaded and the dialog's selection text says so.
            if (houseList == null)
            {
                if (HouseClient.HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.CouldDisk)
                {
                    HouseClient.BaseForm.ShowConfirm("[云模式]暂不支持此功能");
                    return;
                }
                text = "所有房源";
                houseList = HouseClient.HouseDbHelper.GetLocalHouseData(false, true, 0, string.Empty, 0, out resultCount);
            }
            if (houseList.Count > 0)
            {
                // The handler runs either directly or as the callback given to
                // CouldHelper.DownloadList, and it captures text for the dialog label. A null or
                // empty list reaching it shows the "please select" notice instead of the dialog.
                Action<List<HouseClient.HouseData>> handler = retList =>
                {
                    if (retList != null && retList.Count > 0)
                    {
                        using (HouseDataExportAndImport dlg = new HouseDataExportAndImport())
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                dlg.SetSelectText(text);
                            }
                            dlg.Text = "房源导出";
                            dlg.Icon = icon;
                            // true selects export mode with the list; Import passes false, no
                            // list, and its handler and control instead.
                            dlg.Initial(true, retList, null, null);
                            dlg.ShowDialog();
                        }
                    }
                    else
                    {
                        MessageBox.Show("请选择要导出的房源", "信息提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                };
                if (HouseClient.HouseGlobal.CurrentUser.SaveModel == HouseCommon.HouseSaveMode.CouldDisk)
                {
                    // In CouldDisk mode the dialog is opened only through the callback handed to
                    // DownloadList, not here.
                    HouseClient.CouldAres.CouldHelper.DownloadList(houseList, handler);
                }
                else
                {
                    handler(houseList);
                }
            }
            else
            {
                MessageBox.Show("请选择要导出的房源", "信息提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        public static void Export(List<HouseClient.HouseData> houseList, List<string> tags)
        {
            // houseList must not be null. The text is built only after the user confirms a file,
            // and it is written as UTF-8.
            if (houseList.Count > 0)
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = "文本文件|*.txt";
                    var rtnResult = dialog.ShowDialog();
                    if (rtnResult == DialogResult.OK)
                    {
                        var copyStr = CreateHouseInfo(houseList, tags);
                        File.WriteAllText(dialog.FileName, copyStr, Encoding.UTF8);
                    }
                }
            }
            else
            {
                MessageBox.Show("请选择要导出的房源", "信息提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        public static void CopyToClip(List<HouseClient.HouseData> houseList, List<string> tags)
        {
            var copyStr = CreateHouseInfo(houseList, tags);
            // Clipboard.SetText needs an STA thread such as the UI thread. It rejects an empty
            // string, so nothing is copied for an empty list or empty tags.
            if (!string.IsNullOrEmpty(copyStr.Trim()))
            {
                Clipboard.SetText(copyStr);
            }
        }
        /// <summary>
        /// Writes one line per house, with fields in the order of tags. Price adds "万" for Sell and
        /// "/月" for other types, so 150 gives "150万" and 3000 gives "3000/月". The landlord tags
        /// read CustomerData, so it must be set when those tags are chosen.
        /// </summary>
        public static string CreateHouseInfo(List<HouseClient.HouseData> list,List<string> tags)
        {
            StringBuilder sb = new StringBuilder(256);
            StringBuilder tempSb;
            foreach (var item in list)
            {
                tempSb = new StringBuilder();
                foreach (var tag in tags)
                {
                    // The separator depends only on text already written, so an unknown tag or
                    // empty value after a field still adds a space. Tags [标题, x, 面积] with title
                    // "A" and area 90 give "A  90平".
                    if (tempSb.Length > 0)
                    {
                        tempSb.Append(" ");
                    }
                    switch (tag)
                    {
                        case "标题":
                            tempSb.Append(item.Title);
                            break;
                        case "小区名称":
                            tempSb.Append(item.AreaName);
                            break;
                        case "户型":
                            tempSb.Append(item.HouseType.ToString());
                            break;
                        case "面积":
                            tempSb.Append(item.BuildArea.ToString() + "平");
                            break;
                        case "价格":
                            tempSb.Append(item.Price.ToString() + (item.DataType == HouseClient.HouseDataType.Sell ? "万" : "/月"));
                            break;
                        case "朝向":
                            tempSb.Append(item.HouseOri);
                            break;
                        case "楼层":
                            tempSb.Append(item.HouseFloor.ToString());
                            break;
                        case "装修":
                            tempSb.Append(item.FitmentType);
                            break;
                        case "房龄":
                            tempSb.Append(item.HouseAge);
                            break;
                        case "房东":
                            tempSb.Append(item.CustomerData.Customer);
                            break;
                        case "房东电话":
                            tempSb.Append(item.CustomerData.CustomerTel);
                            break;
                        case "添加时间":
                            tempSb.Append(item.CreateTime.ToString("yyyy-MM-dd"));
                            break;
                        default: break;
                    }
                }
                // Every house adds a line, even when no tag matched and the line is empty.
                sb.AppendLine(tempSb.ToString());
            }
            return sb.ToString();
        }
        /// <summary>
        /// Uses the same dialog as export, with import mode selected by false; refreshHandler and
        /// invokeControl are passed on to it unchanged.
        /// </summary>
        public static void Import(Icon icon, Control invokeControl, HouseClient.Action<object,EventArgs> refreshHandler)
        {
            using (HouseDataExportAndImport dlg = new HouseDataExportAndImport())
            {
                dlg.Icon = icon;
                dlg.Text = "房源导入";
                dlg.Initial(false, null, refreshHandler,invokeControl);
                dlg.ShowDialog();
            }
        }
    }
}
