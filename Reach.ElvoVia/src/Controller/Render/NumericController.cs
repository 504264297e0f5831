/*
 * Numeric text question built on TextBoxController. Once the base checks pass and text is present,
 * the text is checked for decimal-point format, parsed as a decimal, then checked against the zero
 * and min/max rules. The first failure shows its message and returns false. The parsed value is
 * kept for GetResponseValue.
 */
using System;
using Reach.ElvoVia.Contracts.Renderer;
using Reach.ElvoVia.Data;
using Reach.ElvoVia.Enums;
using System.Collections.Generic;

namespace Reach.ElvoVia.Controller.Render
{
    public class NumericController : TextBoxController
    {
        /// <summary>
        /// Set only when IsValidInput reaches the parse. It stays 0 until then and keeps its last
        /// value when later text is empty.
        /// </summary>
        private decimal _responseValue;

        public NumericController(List<SurveyItemResponse> currentResponses, SurveyItem surveyItem, ITextBoxRenderer textBoxControl, SurveyItemSubject subject) :
            base(currentResponses, surveyItem, textBoxControl, subject)
        {
        }

        public override bool IsValidInput()
        {
            var isValid = base.IsValidInput();
            if (isValid && string.IsNullOrEmpty(TextBoxResponse) == false)
            {
                var decimalPointIndex = TextBoxResponse.IndexOf('.');

                // decimal places check
                if (SurveyItem.DecimalPlaces > 0 && decimalPointIndex < 0)
                {
                    TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.NoDecimalPlace);
                    return false;
                }
                // Counts the characters after the first '.'. For example, with DecimalPlaces 2 the
                // text "3.5" leaves "5" of length 1 and fails, while "3.50" passes.
                if (SurveyItem.DecimalPlaces > 0 && ((TextBoxResponse.Substring(decimalPointIndex + 1)).Length != SurveyItem.DecimalPlaces))
                {
                    TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.WrongNumberOfDecimalPlaces);
                    return false;
                }
                // Zero decimal places means any '.' at all fails, so "4.0" is rejected as an
                // integer.
                if (SurveyItem.DecimalPlaces == 0 && decimalPointIndex >= 0)
                {
                    TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.InvalidInteger);
                    return false;
                }

                if (!decimal.TryParse(TextBoxResponse, out _responseValue))
                {
                    TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.InvalidNumeric);
                    return false;
                }

                // Treats values within 0.0000005 of zero as zero, so "0.00" fails when IgnoreZero
                // is set.
                if (SurveyItem.IgnoreZero && Math.Abs(_responseValue) < 0.0000005m)
                {
                    TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.ResponseZero);
                    return false;
                }

                if (SurveyItem.IsMinMaxEnabled)
                {
                    // Both bounds are inclusive: a value equal to MinValue or MaxValue passes.
                    if (_responseValue < SurveyItem.MinValue)
                    {
                        TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.ResponseExceedsMinValue);                       
                        return false;
                    }
                    if (_responseValue > SurveyItem.MaxValue)
                    {
                        TextBoxControlRenderer.DisplayFailedValidationMessage(RenderTextBoxFailedValidationTypes.ResponseExceedsMaxValue);
                        return false;
                    }
                }
            }

            return isValid;
        }

        protected override decimal GetResponseValue()
        {
            return _responseValue;
        }
    }
}
