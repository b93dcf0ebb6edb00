using Xamarin.Forms;

[assembly: Dependency(typeof(Brivaza.LaunchActivity))]
namespace Brivaza
{
    /// <summary>
    /// Opens the screen of an online class once its permissions are asked.
    /// </summary>
    public interface ILaunchActivity
    {
        void LaunchMethod(OnlineClassViewModel onlineClass);
    }

    /// <summary>
    /// Opens OnlineClassDetailsPage on the home page's navigation.
    /// </summary>
    public class LaunchActivity : ILaunchActivity
    {
        public void LaunchMethod(OnlineClassViewModel onlineClass)
        {
            (Application.Current.MainPage as HomeMasterDetailsPage).Detail.Navigation.PushAsync(new OnlineClassDetailsPage(onlineClass));
        }
    }
}
