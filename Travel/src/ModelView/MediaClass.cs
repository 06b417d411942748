/*
 * Wraps the Media plugin to get one image from the gallery or the camera. Both methods call
 * Initialize first, show an alert and return null when the device lacks the feature, and return
 * null when the user cancels.
 */
using Plugin.Media.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Media;

namespace Travel.ModelView
{
    public class MediaClass
    {

        public async Task<MediaFile> Browse_Photo()
        {
            try
            {
                // Any exception during the pick, including in Initialize, is swallowed and becomes
                // null.
                await CrossMedia.Current.Initialize();
                if (!CrossMedia.Current.IsPickPhotoSupported)
                {
                    await Application.Current.MainPage.DisplayAlert("No PickPhoto", ":( No PickPhoto available.", "OK");
                    return null;
                }
                var file = await Plugin.Media.CrossMedia.Current.PickPhotoAsync();
                if (file == null)
                    return null;

                return file;
            }
            catch (Exception tt)
            {
                return null;
            }
        }


        public async Task<MediaFile> TakePhoto()
        {
            await Plugin.Media.CrossMedia.Current.Initialize();
            // Both a camera and photo support are required. Unlike Browse_Photo, this method has
            // no catch, so plugin exceptions reach the caller.
            if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
            {
                await Application.Current.MainPage.DisplayAlert("No Camera", ":( No camera available.", "OK");
                return null;
            }

            // Saves into ".ImageFolder" with a .jpg name built from the current local date and
            // time.
            var file = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                Directory = ".ImageFolder",
                Name = DateTime.Now.ToString("yyyyMMddhhmmss") + ".jpg"
            });

            if (file == null)
                return null;


            return file;
        }


    }
}
