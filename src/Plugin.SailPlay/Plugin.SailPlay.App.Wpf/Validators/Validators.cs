/*
 * A phone must be the country code plus exactly the culture's digit count. For ru-RU the pattern
 * is ^7\d{10}$, so "79990000004" passes and "9990000004" fails. A card number is one to ten
 * digits.
 */
using FluentValidation;
using Plugin.SailPlay.App.Helpers;

namespace Plugin.SailPlay.App.Validators;

internal class PhoneValidator : AbstractValidator<string>
{
    public PhoneValidator()
    {
        var cultureKey = CultureHelper.GetConfigCultureKey();
        RuleFor(x => x).Matches($@"^{PhoneHelper.GetCodeCountry(cultureKey)}\d{{{PhoneHelper.GetMaxLength(cultureKey)}}}$");
    }
}

internal class CardNumberValidator : AbstractValidator<string>
{
    public CardNumberValidator()
    {
        RuleFor(x => x).Matches(@"^\d{1,10}$");
    }
}
