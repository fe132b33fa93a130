/*
 * Uploads a picked photo as the profile picture. It reads the file bytes, stores them
 * Base64-encoded in the cached expert or regular user detail, then POSTs the raw bytes as
 * multipart form data and returns the server's boolean.
 */
using AldaLin.AppServices;
using AldaLin.DataLayer.RequestProviders;
using AldaLin.DataLayer.ServiceModel;
using AldaLin.DataLayer.ServiceModels;
using AldaLin.Helper;
using AldaLin.Utility;
using Plugin.Media.Abstractions;
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace AldaLin.DataLayer.Services
{
    public class ProfilePicService
    {
        private readonly IRequestProvider requestProvider;

        public ProfilePicService()
        {
            requestProvider = new RequestProvider();
        }

        public async Task<bool> UploadProfilePic(MediaFile file)
        {
            // Re-reads the whole file every millisecond until it has at least one byte, so the
            // bytes read below are never empty.
            while (File.ReadAllBytes(file.Path).Length == 0)
            {
                Thread.Sleep(1);
            }
            var data = File.ReadAllBytes(file.Path);
            // The local cache is updated before the upload, so it holds the new image even if the
            // POST fails.
            if (UserContext.Instance.GetIsExpert())
            {
                var userDetail = UserContext.Instance.GetExpertUeserDetail();
                userDetail.ProfileImgData = Convert.ToBase64String(data);
                UserContext.Instance.UpdateExpertUserDetail(userDetail);
            }
            else
            {
                var userDetail = UserContext.Instance.GetUeserDetail();
                userDetail.profileImgData = Convert.ToBase64String(data);
                UserContext.Instance.UpdateUserDetail(userDetail);
            }
            var formData = new MultipartFormDataContent();
            ByteArrayContent _Content = new ByteArrayContent(data);
            formData.Add(_Content, "file", "@image.png");

            var uri = UriHelper.GetUploadPicUrl();
            return await requestProvider.PostFile<bool>(uri, formData);
        }
    }
}
