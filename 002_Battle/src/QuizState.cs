/*
 * Static quiz category shared by every UI subclass, starting at QSE_NONE.
 */
using UnityEngine;

public class QuizState : UI
{

    protected static QuizStateEnum _quizState = QuizStateEnum.QSE_NONE;

    public enum QuizStateEnum
    {
        QSE_NONE,
        QSE_SPORT,
        QSE_HISTORY,

    }

}
