/*
 * Uploads house image bytes to an OSS bucket under a key built from the house's registration date,
 * user id and house id, followed by a crc name. Initial must run first, because the bucket name
 * and credentials stay empty until it sets them. Each upload builds a new OssClient from those
 * fields.
 */
using System;
using Aliyun.OSS;
using System.IO;

namespace HouseClient
{
    public class OssHelper
    {
        private static string BucketName = string.Empty;
        private static string AccessId = string.Empty;
        private static string AccessKey = string.Empty;
        private static string AccessEndpoint = "http://oss-cn-beijing.aliyuncs.com";

        public static void Initial(string bucketName, string accessId, string accessKey)
        {
            BucketName = bucketName;
            AccessId = accessId;
            AccessKey = accessKey;
        }
        public static void UpdateImageHandler(HouseData data, string crc, byte[] buffer)
        {
            var savePath = GetHouseSavePath(data.RegDate, data.UserId, data.DbId);
            savePath = savePath + "/" + crc;

            Update(savePath, buffer);
        }
        /// <summary>
        /// Splits createDate after its first four characters, so "YYYYMMDD" with user 7 and house
        /// 42 gives "YYYY/MMDD/7/42". A houseId of 0 or less leaves out the last segment.
        /// createDate needs at least four characters, or Substring throws.
        /// </summary>
        private static string GetHouseSavePath(string createDate, int userId, int houseId)
        {
            string path = createDate.Substring(0, 4);
            path = Path.Combine(path, createDate.Substring(4));
            path = Path.Combine(path, userId.ToString());
            if (houseId > 0)
            {
                path = Path.Combine(path, houseId.ToString());
            }
            // Path.Combine joins with backslashes on Windows, and the object key needs forward
            // slashes.
            path = path.Replace("\\", "/");
            return path;
        }

        private static OssClient GetClient
        {
            get
            {
                return new OssClient(AccessEndpoint, AccessId, AccessKey);
            }
        }
        /// <summary>
        /// Returns the public URL for the key only when the put result carries a non-empty ETag;
        /// otherwise it returns an empty string. UpdateImageHandler ignores this result.
        /// </summary>
        private static string Update(string path, byte[] buffer)
        {
            string retUrl = string.Empty;
            OssClient cs = GetClient;
            using (MemoryStream memStream = new MemoryStream(buffer))
            {
                PutObjectResult putObjectResult = cs.PutObject(BucketName, path, memStream);
                if (!string.IsNullOrEmpty(putObjectResult.ETag))
                {
                    retUrl = "http://house-bucket.oss-cn-beijing.example/" + path;
                }
            }
            return retUrl;
        }
        /// <summary>
        /// Does the same upload from a stream, with no ETag check and no URL returned.
        /// </summary>
        private static void Update(string path, Stream memStream)
        {
            GetClient.PutObject(BucketName, path, memStream);
        }
    }
}
