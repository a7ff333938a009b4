/*
 * Lists OpenGL versions in ascending order after OGLV_NONE at 0, so a later version compares
 * greater by its numeric value.
 */
using System.Windows;

namespace DrataZo.GameObjects
{
    public enum OpenGLVersion
    {
        OGLV_NONE,
        OGLV_1_1,
        OGLV_1_2,
        OGLV_1_3,
        OGLV_1_4,
        OGLV_1_5,
        OGLV_2_0,
        OGLV_2_1,
        OGLV_3_0,
        OGLV_3_1,
        OGLV_3_2,
        OGLV_3_3,
        OGLV_4_0,
        OGLV_4_1,
        OGLV_4_2,
        OGLV_4_3,
        OGLV_4_4,
        OGLV_4_5,
    }
}
