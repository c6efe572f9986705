/*
 * Drives a cascading location picker at login: choosing an owner-depot fills the plant list, a
 * plant fills the depot list, and a depot fills the owner list, with three enable flags unlocking
 * each next picker in turn. The constructor walks this chain by taking the first entry at each
 * level, so selections and flags are settled before the page binds. Every selection setter
 * re-evaluates the login command, which is enabled only when all four selections are set. Running
 * it writes the chosen ids into the shared login record, saves it as JSON in secure storage and
 * navigates to the main route.
 */
using Dalvodex.Api.Entity.Common.Models.Entities.Security.Access;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Login
{
    public class LocateViewModel : BaseViewModel
    {
        private LoginModel _login;
		private Ownerdepot _ownerDepot;
		private List<Plant> _plantas;
		private Plant _planta;
		private List<Depot> _depositos;
		private Depot _deposito;
		private List<Owner> _owners;
		private Owner _owner;
		/// <summary>
		/// Enable flags for the plant, depot and owner pickers, set in this class only through
		/// ValidateSelects.
		/// </summary>
		private bool _isAlmacenEnable, _isDepositoEnable, _isOwnerEnable;

		public LoginModel Login
		{
			get { return _login; }
			set
			{
				if (_login != value)
				{
					_login = value;
					OnPropertyChanged(nameof(Login));
				}
			}
		}

		public Ownerdepot OwnerDepot
		{
			get { return _ownerDepot; }
			set
			{
				if (_ownerDepot != value)
				{
					_ownerDepot = value;
					// Switching owner-depot after a plant was chosen clears the plant, depot and
					// owner choices and their lists, so no selection from the previous branch
					// survives; the flags are then reset by the ValidateSelects(1) call below.
					if (Planta != null)
					{
						Planta = null;
						Depositos = new List<Depot>();
						Deposito = null;
						Owners = new List<Owner>();
						Owner = null;
					}
					ValidateSelects(1);
					Plantas = value.plants;
					((Command)LoginCommand)?.ChangeCanExecute();
					OnPropertyChanged(nameof(OwnerDepot));
				}
			}
		}

		public List<Plant> Plantas
		{
			get { return _plantas; }
			set
			{
				if (_plantas != value)
				{
					_plantas = value;
					OnPropertyChanged(nameof(Plantas));
				}
			}
		}

		public Plant Planta
		{
			get { return _planta; }
			set
			{
				if (_planta != value)
				{
					_planta = value;
					// A null plant leaves the depot list and the flags untouched, so a caller that
					// clears the plant must reset those itself, as the OwnerDepot setter does.
					if (value != null)
					{
						Depositos = value.depots;
						ValidateSelects(2);
					}
					((Command)LoginCommand)?.ChangeCanExecute();
					OnPropertyChanged(nameof(Planta));
				}
			}
		}

		public List<Depot> Depositos
		{
			get { return _depositos; }
			set
			{
				if (_depositos != value)
				{
					_depositos = value;
					OnPropertyChanged(nameof(Depositos));
				}
			}
		}

		public Depot Deposito
		{
			get { return _deposito; }
			set
			{
				if (_deposito != value)
				{
					_deposito = value;
					if (value != null)
					{
						Owners = value.owners;
						ValidateSelects(3);
					}
					((Command)LoginCommand)?.ChangeCanExecute();
					OnPropertyChanged(nameof(Deposito));
				}
			}
		}

		public List<Owner> Owners
		{
			get { return _owners; }
			set
			{
				if (_owners != value)
				{
					_owners = value;
					OnPropertyChanged(nameof(Owners));
				}
			}
		}

		public Owner Owner
		{
			get { return _owner; }
			set
			{
				if (_owner != value)
				{
					_owner = value;
					((Command)LoginCommand)?.ChangeCanExecute();
					OnPropertyChanged(nameof(Owner));
				}
			}
		}

		public bool IsAlmacenEnable
		{
			get { return _isAlmacenEnable; }
			set
			{
				if (_isAlmacenEnable != value)
				{
					_isAlmacenEnable = value;
					OnPropertyChanged(nameof(IsAlmacenEnable));
				}
			}
		}

		public bool IsDepositoEnable
		{
			get { return _isDepositoEnable; }
			set
			{
				if (_isDepositoEnable != value)
				{
					_isDepositoEnable = value;
					OnPropertyChanged(nameof(IsDepositoEnable));
				}
			}
		}

		public bool IsOwnerEnable
		{
			get { return _isOwnerEnable; }
			set
			{
				if (_isOwnerEnable != value)
				{
					_isOwnerEnable = value;
					OnPropertyChanged(nameof(IsOwnerEnable));
				}
			}
		}

		private ICommand _loginCommand;
		public ICommand LoginCommand
		{
			get { return _loginCommand; }
			set
			{
				// Equality guard avoids raising a change notification when the same command is
				// assigned again.
				if (object.Equals(_loginCommand, value))
					return;
				_loginCommand = value;
				OnPropertyChanged(nameof(LoginCommand));
			}
		}
		public LocateViewModel()
		{
			Login = GlobalSetting.GetInstance().Login;
			Plantas = new List<Plant>();
			Depositos = new List<Depot>();
			// default(int) is 0, so every picker starts disabled.
			ValidateSelects(default);
			// The command exists before any selection is made, so each setter's ChangeCanExecute
			// refreshes it during the auto-select chain below.
			LoginCommand = new Command(OnLoginClicked, _ => ValidateSave());
			if (Login.ownerdepots.Count != 0)
			{
				// Each level is read only after the setter above it has filled that list: setting
				// OwnerDepot fills Plantas, which is then checked for a first plant, and so on
				// down to Owners.
				OwnerDepot = Login.ownerdepots.FirstOrDefault();
				if (Plantas.Count != 0)
				{
					Planta = Plantas.FirstOrDefault();
					if (Depositos.Count != 0)
					{
						Deposito = Depositos.FirstOrDefault();
						if (Owners.Count != 0)
						{
							Owner = Owners.FirstOrDefault();
						}
					}
				}
			}

		}

		/// <summary>
		/// Used as the command's CanExecute, so the login button stays disabled until all four
		/// pickers hold a value.
		/// </summary>
		private bool ValidateSave()
		{
			return
				OwnerDepot != null &&
				Planta != null &&
				Deposito != null &&
				Owner != null;
		}

		/// <summary>
		/// Maps how far the chain has progressed to the enable flags: 0 disables all, 1 enables the
		/// plant picker, 2 adds the depot picker, 3 adds the owner picker; any other value changes
		/// nothing.
		/// </summary>
		private void ValidateSelects(int typeCase)
		{
			switch (typeCase)
			{
				case 0:
					IsAlmacenEnable = false;
					IsDepositoEnable = false;
					IsOwnerEnable = false;
					break;
				case 1:
					IsAlmacenEnable = true;
					IsDepositoEnable = false;
					IsOwnerEnable = false;
					break;
				case 2:
					IsAlmacenEnable = true;
					IsDepositoEnable = true;
					IsOwnerEnable = false;
					break;
				case 3:
					IsAlmacenEnable = true;
					IsDepositoEnable = true;
					IsOwnerEnable = true;
					break;
				default: break;
			}
		}
		private async void OnLoginClicked(object obj)
		{
			// IsBusy blocks a second tap while saving and navigation are still pending.
			if (IsBusy)
				return;
			IsBusy = true;
			var login = GlobalSetting.GetInstance().Login;
			login.selectedCity_id = OwnerDepot.city_id;
			login.selectedPlant_id = Planta.plant_id;
			login.selectedDepot_id = Deposito.depot_id;
			login.selectedOwner_id = Owner.owner_id;
			login.selectedOwnerDescription = Owner.owner_name;
			// The whole login record, now carrying the selected ids, is stored under the key
			// "login".
			string jsonString = JsonSerializer.Serialize(login);
            try
            {
				await SecureStorage.SetAsync("login", jsonString);
				// The leading slashes make this an absolute route, replacing the navigation stack
				// with the main page.
				await Shell.Current.GoToAsync("///main");
			}
			catch (Exception ex)
            {
				// Failures are only written to the console; the user stays on this page, and the
				// finally block clears IsBusy so another attempt is possible.
				Console.WriteLine(ex);
            }
			finally
            {
				IsBusy = false;
			}
		}
    }
}
