namespace Torbelix.Automation.Mobile.Client.Views {
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Internals;
    
    
    public class AboutPage : global::Xamarin.Forms.ContentPage {
        
        public AboutPage() {
            this.InitializeComponent();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(AboutPage));
        }
    }
}
