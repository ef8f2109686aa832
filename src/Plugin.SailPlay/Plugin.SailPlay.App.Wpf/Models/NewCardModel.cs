/*
 * Drives a WPF form for registering a new loyalty card against a guest who already has an account
 * tied to a phone number. The form fills Phone, Code and CardNumber through on-screen keyboards.
 * An SMS helper sends a one-time code and reports the resend countdown back through
 * NumberSecondsBeforeSending. Once CanNewCardRegistration passes, NewCardRegistration checks the
 * phone's account, creates a user keyed by the card number and merges it into that account. When
 * an order id is set, it also writes the guest's check-in data to the order before opening the
 * next view.
 */
using System;
using System.Collections.Generic;
using Clients.SailPlay.Enums;
using Clients.SailPlay.Models;
using Clients.SailPlay.Params;
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Validators;
using Plugin.SailPlay.App.Wpf.Base;
using RestSharp;
using Plugin.SailPlay.App.Extensions;
using Plugin.SailPlay.App.Extensions.Order.SailPlay;
using Plugin.SailPlay.App.Models;
using Plugin.SailPlay.App.Wpf.Views;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.UI;
using Serilog;

namespace Plugin.SailPlay.App.Wpf.Models
{
    /// <summary>
    /// View model behind the new-card form; most of its methods run from view actions and report
    /// failures through the plugin's operations messages or the log rather than by throwing.
    /// </summary>
    internal class NewCardModel : BaseModel
    {
        #region Fields

        /// <summary>
        /// When null, the form is not tied to an order: GoToBack closes the window and
        /// NewCardRegistration skips the order update and opens the guest profile view.
        /// </summary>
        public readonly Guid? _orderId;
        private readonly IViewManager _viewManager;
        /// <summary>
        /// Receives an OperationCanceledException when the pop-up is closed by ClosePopUp.
        /// </summary>
        private readonly Action<Exception> _onError;
        /// <summary>
        /// Created only by the parameterized constructor; with the default constructor it stays
        /// null, so CanNewCardRegistration returns false and SendSmsCode only logs the resulting
        /// exception.
        /// </summary>
        private readonly SailPlaySmsHelper _smsHelper;
        private readonly IOperationService _operationService;

        private int _numberSecondsBeforeSending;
        private string _phone;
        private string _code;
        private string _cardNumber;
        private string _resendButtonText;

        #endregion

        #region Properties

        /// <summary>
        /// Текст кнопки по умолчанию
        /// </summary>
        private static string SendSmsButtonDefaultText => CultureHelper.GetCultureString("string_send_sms_code");

        /// <summary>
        /// Количество секунд до возможности повторной отправки SMS-кода.
        /// </summary>
        public int NumberSecondsBeforeSending
        {
            get { return _numberSecondsBeforeSending; }
            // Keeps the button caption in step with the countdown: for example, 30 formats the
            // "string_seconds" text with 30, while 0 or a negative value restores the default send
            // caption.
            set
            {
                _numberSecondsBeforeSending = value;
                if (_numberSecondsBeforeSending > 0)
                    ResendButtonText = string.Format(CultureHelper.GetCultureString("string_seconds"), _numberSecondsBeforeSending);
                else
                    ResendButtonText = SendSmsButtonDefaultText;
                OnPropertyChanged(nameof(NumberSecondsBeforeSending));
            }
        }

        /// <summary>
        /// Номер телефона.
        /// </summary>
        public string Phone
        {
            get { return _phone; }
            set
            {
                // The stored phone always carries the country code for the configured culture in
                // front of the typed digits, so an empty value still leaves that prefix.
                var currentCultureKey = CultureHelper.GetConfigCultureKey();
                _phone = PhoneHelper.GetCodeCountry(currentCultureKey) + value;
                // A new number invalidates any earlier SMS round, so the countdown is cleared and
                // the entered code is erased.
                NumberSecondsBeforeSending = 0;
                Code = string.Empty;
                OnPropertyChanged(nameof(Phone));
            }
        }

        /// <summary>
        /// Одноразовый код для нового гостя
        /// </summary>
        public string Code
        {
            get { return _code; }
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }

        /// <summary>
        /// Номер карты.
        /// </summary>
        public string CardNumber
        {
            get { return _cardNumber; }
            set
            {
                _cardNumber = value;
                OnPropertyChanged(nameof(CardNumber));
            }
        }

        /// <summary>
        /// Текст кнопки отправки SMS-кода.
        /// </summary>
        public string ResendButtonText
        {
            get { return _resendButtonText; }
            set { _resendButtonText = value; OnPropertyChanged(nameof(ResendButtonText)); }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public NewCardModel()
        {
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="orderId">Id заказа.</param>
        public NewCardModel(Guid? orderId, IViewManager viewManager, Action<Exception> onError, IOperationService operationService)
        {
            // Order-bound views are created later from these same dependencies, so they are stored
            // before anything else.
            _operationService = operationService;
            _viewManager = viewManager;

            if (_viewManager == null)
            {
                // With no view manager, the action selector view is opened straight away through
                // the plugin view session.
                PluginContext.ViewSession.ShowView(() => ActionSelectorView.Generator(orderId.Value, _viewManager, onError, _operationService));
            }

            _orderId = orderId;
            _onError = onError;
            NumberSecondsBeforeSending = 0;
            // The backing field is set directly so the country-code prefix from the Phone setter
            // is not applied at start.
            _phone = string.Empty;
            _code = string.Empty;
            _cardNumber = string.Empty;
            ResendButtonText = SendSmsButtonDefaultText;
            // The helper's countdown callback feeds NumberSecondsBeforeSending, which in turn
            // refreshes the resend button text.
            _smsHelper = new SailPlaySmsHelper(secondsLeft => { NumberSecondsBeforeSending = secondsLeft; });
        }
        #endregion

        #region Methods

        public void ClosePopUp()
        {
            // The error callback is how the caller learns the form was cancelled.
            try
            {
                _onError?.Invoke(new OperationCanceledException());
            }
            finally
            {
                // Runs in finally so the view session closes even if the callback throws.
                PluginContext.ViewSession.Close();
            }
        }

        /// <summary>
        /// Запрашивает номер телефона.
        /// </summary>
        public void ShowPhoneKeyboard()
        {
            try
            {
                int maxLength = PhoneHelper.GetMaxLength(CultureHelper.GetConfigCultureKey());
                // The keyboard shows only the local part; the Phone setter adds the country code
                // back to whatever is entered.
                string phoneWithoutCode = PhoneHelper.GetPhoneWithoutCountryCode(
                    Phone,
                    CultureHelper.GetConfigCultureKey());
                Phone = KeyboardHelper.ShowKeyboard(
                    _viewManager,
                    ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_phone_number_title"),
                    phoneWithoutCode,
                    maxLength);
            }
            catch (Exception e)
            {
                // A keyboard failure is only logged, and Phone keeps its previous value.
                Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Запрашивает ввод SMS-кода.
        /// </summary>
        public void ShowSmsCodeKeyboard()
        {
            try
            {
                // The code field is limited to 4 characters on the keyboard.
                Code = KeyboardHelper.ShowKeyboard(
                    _viewManager,
                    ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_code_from_sms"),
                    Code,
                    4);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Запрашивает ввод номера карты.
        /// </summary>
        public void ShowCardNumberKeyboard()
        {
            try
            {
                // The card number field is limited to 10 characters on the keyboard.
                CardNumber = KeyboardHelper.ShowKeyboard(
                    _viewManager,
                    ViewModel.Window,
                    CultureHelper.GetCultureString("string_enter_card_number_title"),
                    CardNumber,
                    10);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        /// <summary>
        /// Очистка ввода
        /// </summary>
        public void ClearingInput()
        {
            // Going through the setter also resets the countdown and the SMS code, leaving only
            // the country-code prefix in the phone.
            Phone = string.Empty;
        }

        /// <summary>
        /// Выполняет переход в тело заказа
        /// </summary>
        public void GoToBack()
        {
            // Without an order there is no previous view to return to, so the window is closed.
            if (_orderId == null)
            {
                ViewModel.Window.Close();
                return;
            }

            PluginContext.ViewSession.ShowView(() =>
                ActionSelectorView.Generator(_orderId.Value, _viewManager, _onError, _operationService));
        }

        /// <summary>
        /// Перевыпуск карты
        /// </summary>
        public void NewCardRegistration()
        {
            // The whole registration runs inside the loading operation, and its stage messages are
            // shown while the calls to the loyalty service proceed.
            RunLoadingOperation(() => {
            try
            {
                SetLoadingMessage(CultureHelper.GetCultureString("string_checking_existing_guests"));

                // Проверяем есть ли пользователь с новым телефоном, если нет - ошибка, создать нельзя
                var userResult = PluginContext.UserClient.GetUserInfo(
                    new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, Phone));

                // A null response and a failed request produce the same generic registration
                // error.
                if (userResult == null)
                {
                    PluginContext.Operations.AddErrorMessage(CultureHelper.GetCultureString("string_failed_to_register_new_guest_card"));
                    return;
                }

                if (!userResult.IsSuccessful)
                {
                    PluginContext.Operations.AddErrorMessage(CultureHelper.GetCultureString("string_failed_to_register_new_guest_card"));
                    return;
                }

                var user = userResult.Data;
                // A response without OK status means no account exists for this phone, and a card
                // cannot be issued to an unknown guest.
                if (user?.Status != ResponceStatus.Ok)
                {
                    PluginContext.Operations.AddErrorMessage(string.Format(CultureHelper.GetCultureString("string_account_not_found_for_number"), Phone));
                    return;
                }

                SetLoadingMessage(CultureHelper.GetCultureString("string_card_issuance"));

                // The card number becomes the identifier of a new user; a missing or non-OK result
                // is reported as the number already being taken.
                UserData userData = PluginContext.UserClient.CreateUser(
                    new Dictionary<UserIdParam, object> {
                        {UserIdParam.UserId, CardNumber}
                    }).Data;

                if (userData == null || userData.Status != ResponceStatus.Ok)
                {
                    PluginContext.Operations.AddErrorMessage(string.Format(CultureHelper.GetCultureString("string_card_number_is_already_taken"), CardNumber));
                    return;
                }

                // Объединение новой карты с гостем по номеру телефона.
                var responceMergeUsers = PluginContext.UserClient.MergeUsers(
                    new KeyValuePair<FromUserParam, object>(FromUserParam.UserId, CardNumber),
                    new KeyValuePair<ToUserParam, object>(ToUserParam.Phone, Phone)
                );

                // Merging moves the card user into the account found by phone; on failure no
                // notification is shown and no view changes.
                if (responceMergeUsers.Data?.Status != ResponceStatus.Ok)
                {
                    PluginContext.Operations.AddErrorMessage(CultureHelper.GetCultureString("string_failed_to_register_new_guest_card"));
                    return;
                }

                user = responceMergeUsers.Data;
                PluginContext.Operations.AddNotificationMessage(CultureHelper.GetCultureString("string_new_card_registered"));

                // The guest is read again by phone after the merge, and the order's check-in data
                // is built from that fresh record.
                if (_orderId != null)
                {
                    var order = PluginContext.Operations.GetOrderById(_orderId.Value);
                    var userDataResult = PluginContext.UserClient.GetUserInfo(
                        new KeyValuePair<UserIdParam, object>(UserIdParam.Phone, Phone));
                    user = userDataResult.Data;
                    if (user?.Status != ResponceStatus.Ok)
                    {
                        PluginContext.Operations.AddErrorMessage(string.Format(CultureHelper.GetCultureString("string_failed_to_get_information_about_user_number"), Phone));
                        return;
                    }

                    order.SetCheckinData(CheckinData.Parse(user), _operationService);
                }

                // The guest info view opens only when there is an order and first, last and middle
                // names are all filled; otherwise the profile view opens so the missing data can
                // be entered.
                if (_orderId != null && !string.IsNullOrWhiteSpace(user.FirstName)
                    && !string.IsNullOrWhiteSpace(user.LastName) && !string.IsNullOrWhiteSpace(user.MiddleName))
                {
                    PluginContext.ViewSession.ShowView(() => OrderGuestInfoView.Generator(_orderId.Value, _viewManager, _onError, _operationService));
                }
                else
                {
                    PluginContext.ViewSession.ShowView(() => GuestProfileView.Generator(Phone, _orderId, _viewManager, _onError, _operationService));
                }
            }
            catch (Exception e)
            {
                // Any exception from the service calls or views is logged and shown to the user
                // with its message.
                Log.Error(e, e.Message);
                PluginContext.Operations.AddErrorMessage(string.Format(CultureHelper.GetCultureString("string_failed_to_issue_new_card"), e.Message));
            }
            });
        }

        /// <summary>
        /// Получение доступа выполнения перевыпуск карты.
        /// </summary>
        public bool CanNewCardRegistration()
        {
            try
            {
                // All three checks must pass: the entered code matches the one the helper sent,
                // and the phone and card number satisfy their validators; any exception counts as
                // not allowed.
                return _smsHelper?.SmsCodeCheck(_code) == true
                       && new PhoneValidator().Validate(Phone).IsValid
                       && new CardNumberValidator().Validate(CardNumber).IsValid;
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
                return false;
            }
        }

        /// <summary>
        /// Отправляет SMS-код.
        /// </summary>
        public void SendSmsCode()
        {
            try
            {
                // Sends to the stored phone, which already includes the country-code prefix.
                _smsHelper.SendAndGetSmsCode(_phone);
            }
            catch (Exception e)
            {
                Log.Error(e, e.Message);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The SMS helper is released only on explicit disposal, before the base class cleans
            // up.
            if (disposing)
            {
                _smsHelper?.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
