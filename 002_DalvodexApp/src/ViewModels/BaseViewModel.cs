using Acr.UserDialogs;
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using Dalvodex.App.Services.Requests;
using Dalvodex.Entity.Common.Models.Responses;
using Newtonsoft.Json;
using Refit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels
{
    /// <summary>
    /// Base of the view models: change notification, dialogs, and the Dalvodex API client with the
    /// session's token.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        static BaseViewModel()
        {
            // Refit's source generator is off: the client generated into Refit.Implementation.cs
            // is handed to Refit here.
            var generated = typeof(Refit.Implementation.Generated).GetNestedType("DalvodexAppServicesRequestsIEndPoints", System.Reflection.BindingFlags.NonPublic);
            RestService.RegisterGeneratedFactory(typeof(IEndPoints), (client, builder) => Activator.CreateInstance(generated, client, builder));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The API client, on GlobalSetting.Servidor, sending the session's access token.
        /// </summary>
        public IEndPoints ApiManager { get; }

        public IUserDialogs PageDialog { get; } = UserDialogs.Instance;

        public ICommand ChangeKeyboardVisibleCommand { get; }

        /// <summary>
        /// The task pages' back button: back to the task list, which reloads.
        /// </summary>
        public ICommand UpdateStateTaskCommand { get; }

        public BaseViewModel()
        {
            var client = new HttpClient(new TokenHandler(new HttpClientHandler()))
            {
                BaseAddress = new Uri(GlobalSetting.Servidor),
                Timeout = TimeSpan.FromMilliseconds(GlobalSetting.TimeOut)
            };
            ApiManager = RestService.For<IEndPoints>(client);
            ChangeKeyboardVisibleCommand = new Command(() => IsKeyboardAppear = !IsKeyboardAppear);
            UpdateStateTaskCommand = new Command(async () =>
            {
                await Shell.Current.GoToAsync("..");
                MessagingCenter.Send("UpdateStateTask", "UpdateStateTask");
            });
        }

        bool isBusy;
        public bool IsBusy { get => isBusy; set => SetValue(ref isBusy, value); }

        bool isRefreshing;
        public bool IsRefreshing { get => isRefreshing; set => SetValue(ref isRefreshing, value); }

        string title;
        public string Title { get => title; set => SetValue(ref title, value); }

        bool isKeyboardAppear;
        public bool IsKeyboardAppear { get => isKeyboardAppear; set => SetValue(ref isKeyboardAppear, value); }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Reads the rows of a ServiceResponse&lt;T&gt; answer (data.payload).
        /// </summary>
        public async Task<List<T>> ConvertListData<T>(HttpResponseMessage response)
        {
            var json = await response.Content.ReadAsStringAsync();
            var serviceResponse = JsonConvert.DeserializeObject<ServiceResponse<T>>(json);
            return serviceResponse?.data?.payload ?? new List<T>();
        }

        /// <summary>
        /// The server's reason for refusing a call (error.error_msg), or the fallback when it gives none.
        /// </summary>
        public async Task<string> ErrorMessage(HttpResponseMessage response, string fallback)
        {
            var refused = JsonConvert.DeserializeObject<ServiceResponse<object>>(await response.Content.ReadAsStringAsync());
            return refused?.error?.error_msg ?? fallback;
        }

        /// <summary>
        /// Shows why a call failed.
        /// </summary>
        public void NoSuccessApi(string message)
        {
            PageDialog.Alert(message, "Error", "Aceptar");
        }

        static readonly SemaphoreSlim renewing = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Where a call was refused for an expired token, renews it with the refresh token and
        /// answers true, so the caller retries. One renewal runs at a time: a call refused with
        /// an access token that has since been renewed retries without renewing again. A refused
        /// renewal ends the session.
        /// </summary>
        public async Task<bool> IsRefreshToken(HttpResponseMessage response)
        {
            if (response.StatusCode != HttpStatusCode.Unauthorized)
                return false;

            await renewing.WaitAsync();
            try
            {
                var login = GlobalSetting.GetInstance().Login;
                var sent = response.RequestMessage?.Headers.Authorization?.Parameter;
                if (sent != null && login.accessToken?.token != null && sent != login.accessToken.token)
                    return true;

                var refresh = await ApiManager.RefreshToken(new RefreshTokenQuery()
                {
                    accessToken = login.accessToken?.token,
                    refreshToken = login.refreshToken?.token,
                    node = login.selectedNode
                });
                if (!refresh.IsSuccessStatusCode)
                {
                    MessagingCenter.Send<BaseViewModel>(this, "CloseSesion");
                    return false;
                }

                var renewed = (await ConvertListData<LoginModel>(refresh)).Find(l => l != null);
                login.accessToken = renewed?.accessToken ?? login.accessToken;
                login.refreshToken = renewed?.refreshToken ?? login.refreshToken;
                await SecureStorage.SetAsync("login", JsonConvert.SerializeObject(login));
                return true;
            }
            finally
            {
                renewing.Release();
            }
        }

        /// <summary>
        /// Adds the session's access token to every call.
        /// </summary>
        class TokenHandler : DelegatingHandler
        {
            public TokenHandler(HttpMessageHandler inner) : base(inner) { }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                var token = GlobalSetting.GetInstance().Login?.accessToken?.token;
                if (!string.IsNullOrEmpty(token))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return base.SendAsync(request, cancellationToken);
            }
        }
    }
}
