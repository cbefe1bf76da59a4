/*
 * Shows a pop-up where the user must answer a small multiplication to get past it, and runs one
 * callback for a right answer and another for a wrong answer or a close. A static Show overload
 * loads the prefab, names it, parents it under the named canvas and hands it the texts and
 * callbacks through Setup. Start then builds the question and six answer buttons and slides the
 * panel in. The first tap on a button goes to checkResult, or a close goes to closeParentalGate.
 * Either one sets the answered flag, animates the panel out, destroys it and fires the matching
 * callback.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WKParentalGate : MonoBehaviour
{
    private const int MIN_RANDOM_NUMBER = 4;
    private const int MAX_RANDOM_NUMBER = 31;
    private const int MIN_RANDOM_MULTIPLIER = 2;
    private const int MAX_RANDOM_MULTIPLIER = 4;
    private static WKParentalGate instance;
    private static float PG_DELAY_FOR_BLOCK = 0.75f;

    private Action _blockAction;
    private Action _blockFailureAction;

    [SerializeField]
    private RectTransform container;

    [SerializeField]
    private Text mainTitle;

    [SerializeField]
    private Text secondaryTitle;

    [SerializeField]
    private Text operationTitle;

    [SerializeField]
    private Button button1;
    [SerializeField]
    private Button button2;
    [SerializeField]
    private Button button3;
    [SerializeField]
    private Button button4;
    [SerializeField]
    private Button button5;
    [SerializeField]
    private Button button6;

    public static WKParentalGate Instance
    {
        get
        {
            // The lookup relies on Show renaming the clone to exactly "WKParentalGate". Once a
            // component is found, it is cached and not looked up again.
            if (instance == null)
            {
                //Make sure instance wans't setup yet in the WKParentalGate prefab
                GameObject parentalGate = GameObject.Find("WKParentalGate");
                //Get the well-placed component
                if (parentalGate != null)
                {
                    instance = parentalGate.GetComponent<WKParentalGate>();
                }
            }   

            return instance;
        }
    }

    /// <summary>
    /// Holds the wrong answers already placed on buttons, so that no two buttons show the same
    /// number. It is emptied at the start of each question.
    /// </summary>
    private ArrayList arrayOfNumbers = new ArrayList();
    /// <summary>
    /// The correct answer, which is the product of randomMultipliers and multiplier.
    /// </summary>
    private int randomNumber;
    private int randomMultipliers;
    private int multiplier;
    private RectTransform rectTr;
    private Vector2 startPosition;
    private Vector2 endPosition;
    public bool isVisible = false;
    /// <summary>
    /// Makes only the first button tap or close count. Any later call returns at once, so callbacks
    /// and animations cannot fire twice.
    /// </summary>
    private bool answered = false;

    void Awake()
    {
        rectTr = transform as RectTransform;        
    }

    void Start()
    {
        setParentalGate();
        // The panel starts one panel height above its resting place and drops to anchored (0,0)
        // over 0.75 s with an overshoot ease. startPosition is also the target for the exit slide.
        startPosition = new Vector2(0, rectTr.rect.height);
        endPosition = new Vector2(0, 0);
        rectTr.anchoredPosition = startPosition;
        DOTween.To(() => rectTr.anchoredPosition, x => rectTr.anchoredPosition = x, endPosition, PG_DELAY_FOR_BLOCK).SetEase(Ease.OutBack);
    }

    public static void Show(string canvasName, string _mainText, string _secondaryText, Action _block, Action _failure)
    {
        // Awake runs inside Instantiate, but Start runs later. So Setup's texts and callbacks are
        // in place before the question is built.
        GameObject pGate = Instantiate(Resources.Load<GameObject>("WKParentalGate"));
        pGate.name = "WKParentalGate";
        WKParentalGate parentalGate = pGate.GetComponent<WKParentalGate>();        
        pGate.transform.SetParent(GameObject.Find(canvasName).transform, false);

        parentalGate.Setup(_mainText, _secondaryText, _block, _failure);
        parentalGate.isVisible = true;
    }

    private void Setup(string _mainText, string _secondaryText, Action _block, Action _failure)
    {
        mainTitle.text = _mainText;
        secondaryTitle.text = _secondaryText;
        _blockAction = _block;
        _blockFailureAction = _failure;
    }

    public static void Show(string canvasName, string _mainText, string _secondaryText, Action _block)
    {
        Show(canvasName, _mainText, _secondaryText, _block, () =>
        {
            Debug.Log("ChildProtection failure block.");
        });
    }

    public static void Show(string canvasName, Action _block, Action _failure)
    {
        Show(canvasName, TextLocalization.GetText("popup.parental_gate.title").ToUpper(), TextLocalization.GetText("popup.parental_gate.description"), _block, _failure);
    }

    public static void Show(string canvasName, Action _block)
    {
        Show(canvasName, _block, () =>
        {
            Debug.Log("ChildProtection failure block.");
        });
    }

    public void checkResult(Button sender)
    {
        if(answered)
        {
            return;
        }
        answered = true;
        // The button's label is compared as text with the answer. The labels were written from the
        // same ints in setParentalGate.
        if(sender.GetComponentInChildren<Text>().text.Equals(randomNumber.ToString()))
        {
            moveOutParentalGate(true);
            // On success the callback runs at once, while the exit animation is still playing.
            if(_blockAction != null)
            {
                _blockAction();
            }
        }         
        else
        {
            moveOutParentalGate(false);
            // delayFor yields two frames and then invokes the failure callback.
            delayActionFor(_blockFailureAction, PG_DELAY_FOR_BLOCK);
        }         
    }

    public void closeParentalGate()
    {
        if(answered)
        {
            return;
        }
        answered = true;
        moveOutParentalGate(false);
        delayActionFor(_blockFailureAction, PG_DELAY_FOR_BLOCK);
    }

    private void moveOutParentalGate(bool success)
    {
        isVisible = false;
        if(success)
        {
            // On success the panel punches its scale, then slides up to startPosition over 0.375
            // s. On failure it shakes its rotation for 0.35 s before the same slide. Both paths
            // destroy the GameObject at the end.
            rectTr.DOPunchScale(new Vector3(1, 1, 1) * 0.4f, 0.3f, 1, 0.3f).OnComplete(() =>
            {
                DOTween.To(() => rectTr.anchoredPosition, x => rectTr.anchoredPosition = x, startPosition, PG_DELAY_FOR_BLOCK / 2).SetEase(Ease.InOutQuint).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            });
        }            
        else
        {
            rectTr.DOShakeRotation(0.35f, 20, 10, 90).OnComplete(() =>
            {
                DOTween.To(() => rectTr.anchoredPosition, x => rectTr.anchoredPosition = x, startPosition, PG_DELAY_FOR_BLOCK / 2).SetEase(Ease.InOutQuint).OnComplete(() =>
                {
                    Destroy(gameObject);
                });
            });
        }        
    }

    private void setParentalGate()
    {
        arrayOfNumbers.Clear();

        // Random.Range with ints excludes its maximum, so the factor is 2 or 3 and the product is
        // 4 to 30.
        randomMultipliers = UnityEngine.Random.Range(MIN_RANDOM_MULTIPLIER, MAX_RANDOM_MULTIPLIER);
        randomNumber = UnityEngine.Random.Range(MIN_RANDOM_NUMBER, MAX_RANDOM_NUMBER);

        // Retries until the product divides evenly and is above 4. For example, factor 3 and
        // product 21 gives multiplier 7.
        while(randomNumber % randomMultipliers != 0 || randomNumber <= MIN_RANDOM_NUMBER)
        {
            randomMultipliers = UnityEngine.Random.Range(MIN_RANDOM_MULTIPLIER, MAX_RANDOM_MULTIPLIER);
            randomNumber = UnityEngine.Random.Range(MIN_RANDOM_NUMBER, MAX_RANDOM_NUMBER);
        }

        multiplier = randomNumber / randomMultipliers;

        // The larger factor is shown first, so 21 with factor 3 reads "7 x 3 = ?".
        if(randomMultipliers > multiplier)
        {
            operationTitle.text = randomMultipliers + " x " + multiplier + " = ?";
        }            
        else
        {
            operationTitle.text = multiplier + " x " + randomMultipliers + " = ?";
        }         

        // Picks which of the six buttons, 1 to 6 inclusive, gets the correct answer. Every other
        // button gets a distinct wrong number.
        int buttonPosition = UnityEngine.Random.Range(1, 7);

        button1.GetComponentInChildren<Text>().text = (buttonPosition == 1 ? randomNumber : findIncorrectNumberToDisplay()) + "";
        button2.GetComponentInChildren<Text>().text = (buttonPosition == 2 ? randomNumber : findIncorrectNumberToDisplay()) + "";
        button3.GetComponentInChildren<Text>().text = (buttonPosition == 3 ? randomNumber : findIncorrectNumberToDisplay()) + "";
        button4.GetComponentInChildren<Text>().text = (buttonPosition == 4 ? randomNumber : findIncorrectNumberToDisplay()) + "";
        button5.GetComponentInChildren<Text>().text = (buttonPosition == 5 ? randomNumber : findIncorrectNumberToDisplay()) + "";
        button6.GetComponentInChildren<Text>().text = (buttonPosition == 6 ? randomNumber : findIncorrectNumberToDisplay()) + "";
    }

    private int findIncorrectNumberToDisplay()
    {
        // The offset lies in [-(n-1), n-2], so candidates run from 1 to 2n-2.
        int incorrectNumber = randomNumber + UnityEngine.Random.Range(-(randomNumber - 1), randomNumber - 1);

        // A candidate is rejected if it repeats, equals the answer, is at most either factor, or
        // is below 4. For an answer of 6 with factors 3 and 2, the candidates are 1 to 10. Only 4,
        // 5, 7, 8, 9 and 10 survive, and five of them are needed.
        while(arrayOfNumbers.Contains(incorrectNumber) || incorrectNumber == randomNumber || incorrectNumber <= randomMultipliers || incorrectNumber <= multiplier || incorrectNumber < MIN_RANDOM_NUMBER)
        {
            incorrectNumber = randomNumber + UnityEngine.Random.Range(-(randomNumber - 1), randomNumber - 1);
        }
        arrayOfNumbers.Add(incorrectNumber);

        return incorrectNumber;
    }

    private void delayActionFor(Action block, float _delay)
    {
        StartCoroutine(delayFor(block, _delay));
    }

    private IEnumerator delayFor(Action block, float _delay)
    {
        yield return null;
        yield return null;
        block();
    }

    /// <summary>
    /// Returns the first answer button.
    /// </summary>
    public Button getButton1()
    {
        return button1;
    }
}
