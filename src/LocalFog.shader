Shader "FullScreen/LocalFog"
{
    // Blank placeholder: the fog shader is art and is not part of these scripts.
    SubShader
    {
        Pass { }
        Pass { }
    }
}
