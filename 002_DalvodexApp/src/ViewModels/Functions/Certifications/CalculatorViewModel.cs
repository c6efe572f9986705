/*
 * Backs a four-operation calculator page. Digit and operator commands move a state value through
 * entry of a first operand, an operator and a second operand. The calculate command evaluates the
 * pair, shows the result and stores the display in a shared setting before navigating back. The
 * static Calculate holds the arithmetic, so it needs no instance.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace Dalvodex.App.ViewModels.Functions.Certifications
{
    public class CalculatorViewModel : BaseViewModel
    {
        /// <summary>
        /// 1 means the first operand is being typed and 2 the second; -2 after an operator and -1
        /// after a result mean the next digit clears the display and flips the sign back to 1 or 2.
        /// </summary>
        private int _currentState;
        private string _mathOperator;
        private double _firstNumber;
        private double _secondNumber;
        private string _resultText;
        private ICommand _selectNumber;
        private ICommand _selectOperator;
        private ICommand _clear;
        private ICommand _calcular;

        public int currentState
        {
            get => _currentState;
            set
            {
                // Returning on an equal value skips a redundant change notification; every setter
                // below follows the same pattern.
                if (_currentState == value)
                    return;

                _currentState = value;
                OnPropertyChanged();
            }
        }

        public string mathOperator
        {
            get => _mathOperator;
            set
            {
                if (String.Equals(_mathOperator, value, StringComparison.Ordinal))
                    return;

                _mathOperator = value;
                OnPropertyChanged();
            }
        }

        public double firstNumber
        {
            get => _firstNumber;
            set
            {
                if (_firstNumber == value)
                    return;

                _firstNumber = value;
                OnPropertyChanged();
            }
        }

        public double secondNumber
        {
            get => _secondNumber;
            set
            {
                if (_secondNumber == value)
                    return;

                _secondNumber = value;
                OnPropertyChanged();
            }
        }

        public string ResultText
        {
            get => _resultText;
            set
            {
                if (string.Equals(_resultText, value, StringComparison.Ordinal))
                    return;

                _resultText = value;
                OnPropertyChanged();
            }
        }

        public ICommand SelectNumber
        {
            get => _selectNumber;
            set
            {
                if (Equals(_selectNumber, value))
                    return;

                _selectNumber = value;
                OnPropertyChanged();
            }
        }

        public ICommand SelectOperator
        {
            get => _selectOperator;
            set
            {
                if (Equals(_selectOperator, value))
                    return;

                _selectOperator = value;
                OnPropertyChanged();
            }
        }

        public ICommand Clear
        {
            get => _clear;
            set
            {
                if (Equals(_clear, value))
                    return;

                _clear = value;
                OnPropertyChanged();
            }
        }

        public ICommand Calcular
        {
            get => _calcular;
            set
            {
                if (Equals(_calcular, value))
                    return;

                _calcular = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Commands are created before OnClear so that bound controls see them, and OnClear sets
        /// the starting state 1 with display "0".
        /// </summary>
        public CalculatorViewModel()
        {
            SelectNumber = new Command<string>(OnSelectNumber);
            SelectOperator = new Command<string>(OnSelectOperator);
            Clear = new Command(OnClear);
            Calcular = new Command(OnCalculate);
            OnClear();
        }

        /// <summary>
        /// An unmatched operator leaves res at 0. Division by zero follows double rules, giving
        /// infinity or NaN rather than throwing.
        /// </summary>
        public static double Calculate(double value1, double value2, string mathOperator)
        {
            var res = 0.0;

            switch (mathOperator)
            {
                case "÷":
                    res = value1 / value2;
                    break;
                case "×":
                    res = value1 * value2;
                    break;
                case "+":
                    res = value1 + value2;
                    break;
                case "-":
                    res = value1 - value2;
                    break;
            }

            return res;
        }

        public void OnSelectNumber(string selectNumber)
        {
            // When the display still shows the stored shared result outside second-operand entry,
            // that value becomes the first operand, so a stored result can be carried into a new
            // calculation.
            if(currentState != 2 && GlobalSetting.GetInstance().ResultCalculate.ToString() == this.ResultText)
            {
                this.firstNumber = GlobalSetting.GetInstance().ResultCalculate;
            }

            // Trace for 7 + 3: in state 1 the display "0" is cleared to "7" and firstNumber
            // becomes 7. "+" sets state -2. The digit 3 then clears the display and makes the
            // state 2, so secondNumber becomes 3.
            if (ResultText == "0" || currentState < 0)
            {
                ResultText = "";

                if (currentState < 0)
                    currentState *= (-1);
            }

            ResultText += selectNumber;

            if (double.TryParse(ResultText, out var value))
            {
                // N0 formats with group separators and no decimal digits, while the operand keeps
                // the parsed value itself.
                ResultText = value.ToString("N0");
                // The sign was already made positive above, so only states 1 and 2 reach this
                // branch.
                if (currentState == 1)
                    firstNumber = value;
                else
                    secondNumber = value;
            }     
        }

        private void OnSelectOperator(string operador)
        {
            // A negative state makes the next digit start a fresh display and switches entry to
            // the second operand.
            currentState = -2;
            mathOperator = operador;
        }

        private void OnClear()
        {
            firstNumber = 0;
            secondNumber = 0;
            currentState = 1;
            ResultText = "0";
        }

        private async void OnCalculate()
        {
            // A result is computed only while the second operand is being entered; in other states
            // the current display is stored as it is.
            if (currentState == 2)
            {
                var result = Calculate(firstNumber, secondNumber, mathOperator);
                ResultText = result.ToString();
                firstNumber = result;
                // firstNumber keeps the result and the state becomes -1, so a following operator
                // chains from it, while a digit starts a new first operand.
                currentState = -1;
            }
            // The display text is parsed back into the shared setting for other code to read, and
            // ".." returns to the previous page.
            GlobalSetting.GetInstance().ResultCalculate = Convert.ToDouble(ResultText);
            await Shell.Current.GoToAsync("..");
        }
    }
}
