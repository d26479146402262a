// Stands in for: the Aliyun OSS SDK (Aliyun.OSS.OssClient), which OssHelper uses to upload listing photos.
// There is no OSS service here: PutObject stores each object as a file under a local folder,
// <StandInFolder>/<bucket>/<key>, and answers with the content's MD5 as the ETag. The folder is the app
// setting "OssStandInFolder", else "oss" under the temp folder. Endpoint, id and key are not checked.
using System;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;

namespace Aliyun.OSS
{
    /// <summary>
    /// 上传结果
    /// </summary>
    public class PutObjectResult
    {
        public string ETag { get; set; }
    }

    /// <summary>
    /// OSS 客户端（本地文件夹）
    /// </summary>
    public class OssClient
    {
        public static string StandInFolder = ConfigurationManager.AppSettings["OssStandInFolder"] ?? Path.Combine(Path.GetTempPath(), "oss");

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
        }

        public PutObjectResult PutObject(string bucketName, string key, Stream content)
        {
            string file = Path.Combine(StandInFolder, bucketName, key.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            byte[] data;
            using (MemoryStream ms = new MemoryStream())
            {
                content.CopyTo(ms);
                data = ms.ToArray();
            }
            File.WriteAllBytes(file, data);
            using (MD5 md5 = MD5.Create())
            {
                return new PutObjectResult { ETag = BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "") };
            }
        }
    }
}
