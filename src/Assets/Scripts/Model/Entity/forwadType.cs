/*
 * Three direction references numbered from 1; zero, the enum default, names none of them.
 */
using Assets.Scripts.Model.Logic;

namespace Assets.Scripts.Model.Entity
{
    public enum forwadType
    {
        World = 1,
        Forword = 2,
        Backword = 3,
    }
}
