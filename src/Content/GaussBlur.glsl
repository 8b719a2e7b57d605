// GaussBlur, technique SmoothGaussBlur: a pixel shader for SpriteBatch (DesktopGL), which keeps
// SpriteBatch's own vertex shader; vFrontColor and vTexCoord0 are the varyings it writes.
// GaussBlur.targets packs this file into Content/GaussBlur.xnb.
#ifdef GL_ES
precision mediump float;
precision mediump int;
#endif

uniform sampler2D ps_s0;
varying vec4 vFrontColor;
varying vec4 vTexCoord0;

// A 5x5 Gaussian (weights 1 4 6 4 1 on each axis, 256 in all) with taps two screen pixels apart,
// so the blur has the same size on screen whatever the texture's size and the sprite's scale.
void main()
{
    vec2 step = 2.0 * vec2(dFdx(vTexCoord0.x), dFdy(vTexCoord0.y));
    float w[5];
    w[0] = 1.0; w[1] = 4.0; w[2] = 6.0; w[3] = 4.0; w[4] = 1.0;
    vec4 sum = vec4(0.0);
    for (int i = 0; i < 5; i++)
        for (int j = 0; j < 5; j++)
            sum += w[i] * w[j] * texture2D(ps_s0, vTexCoord0.xy + vec2(float(i - 2), float(j - 2)) * step);
    gl_FragColor = sum / 256.0 * vFrontColor;
}
